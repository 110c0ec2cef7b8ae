/*
 * Receives sales orders over HTTP POST, stores them through SalesOrderManager, and records each
 * Save or SaveList call as a MessageCenter entry through MessageCenterManager. The other actions
 * are the same wrapping pass-throughs used for other records. For the two receive actions, a log
 * entry is filled before any work is done, with the table name, endpoint URL, method, the request
 * serialized to JSON by Newtonsoft, Status 1 and a fixed creator code. After the manager call it
 * gets Result and DealWith and is saved on both success and failure. Failures in these two actions
 * come back directly with status 1 and the exception message, not through ResponseError.
 */
using Microsoft.AspNetCore.Mvc;
using MES.Service.util;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using MES.Service.Dto.webApi;
using Newtonsoft.Json;
using MES.Service.Modes;
using MES.Service.service;
using MES.Service.service.BasicData;
namespace MESApplication.Controllers.BasicData
{
    /// <summary>
    /// 控制器
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
	public class SalesOrderController : ControllerBase
    {
        /// <summary>
        /// The base URL is only joined with the action name and stored in the log entry. The code
        /// here sends no request to it.
        /// </summary>
        private readonly string URL = "http://localhost:10054/api/SalesOrder/";
        private readonly string METHOD = "POST";
        /// <summary>
        /// Every log entry from this controller carries this table name, which groups the entries
        /// by source.
        /// </summary>
        private readonly string TableName = "SALES_ORDER";
        private readonly SalesOrderManager m = new SalesOrderManager();
        /// <summary>
        /// Writes the MessageCenter entries built in Save and SaveList.
        /// </summary>
        private readonly MessageCenterManager _manager = new MessageCenterManager();
        /// <summary>
        /// 接收销售订单
        /// </summary>
        /// <param name="salesOrders">销售订单</param>
        /// <returns></returns> 
        [HttpPost("Save")]
        public ResponseResult Save(SalesOrders salesOrders)
        {
            var model = new MessageCenter();
            model.TableName = TableName;
            model.Url = URL + "Save";
            model.Method = METHOD;
            // Serialization runs before the try, so an exception thrown here is not caught or
            // logged by this action.
            model.Data = JsonConvert.SerializeObject(salesOrders);
            model.Status = 1;
            model.CreateBy = "PL017";
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                var rd = m.Save(salesOrders);
                tbBillList.tbBillList = rd;
                // Result starts at 0 and becomes 1 only when the manager returns true. For
                // example, rd false gives Result 0 with DealWith 1, meaning the call finished
                // without an exception but did not succeed.
                model.Result = 0;
                if (rd)
                    model.Result = 1;
                // DealWith 1 marks a call that completed without throwing, as opposed to 0 in the
                // catch block.
                model.DealWith = 1;
                // The log is saved before the response is built. If this save throws, control
                // moves to the catch, which sets Result 0 and DealWith 0 and tries to save the
                // same entry again.
                _manager.save(model);
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };

            }
            catch (Exception ex)
            {
                // On failure the exception message goes into ResultData, which the success path
                // never sets.
                model.Result = 0;
                model.DealWith = 0;
                model.ResultData = ex.Message;
                // An exception thrown by this second save is not caught and leaves the action.
                _manager.save(model);
                // The exception message is returned twice, as both message and data.
                return new ResponseResult { status = 1, message = ex.Message, data = ex.Message };
            }
        }

        /// <summary>
        /// 批量接收销售订单
        /// </summary>
        /// <param name="units">销售订单</param>
        /// <returns></returns> 
        [HttpPost("SaveList")]
        public ResponseResult SaveList(List<SalesOrders> units)
        {
            var model = new MessageCenter();
            model.TableName = TableName;
            // The Url suffix is the only field that separates SaveList entries from Save entries.
            model.Url = URL + "SaveList";
            model.Method = METHOD;
            // The whole list is serialized into one entry, so a batch makes one log record rather
            // than one per order. An empty list is logged as [] and still sent to the manager.
            model.Data = JsonConvert.SerializeObject(units);
            model.Status = 1;
            model.CreateBy = "PL017";
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                var rd = m.SaveList(units);
                tbBillList.tbBillList = rd;
                model.Result = 0;
                // A single boolean covers the whole batch, so the log cannot show which individual
                // orders failed.
                if (rd)
                    model.Result = 1;
                model.DealWith = 1;
                // As in Save, a failure here falls into the catch, which saves the entry again
                // with DealWith 0.
                _manager.save(model);
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };

            }
            catch (Exception ex)
            {
                model.Result = 0;
                model.DealWith = 0;
                model.ResultData = ex.Message;
                _manager.save(model);
                return new ResponseResult { status = 1, message = ex.Message, data = ex.Message };
            }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        [HttpPost("GetList")]
        public ResponseResult GetList()
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // Unlike Save and SaveList, this and the following actions write no MessageCenter
                // entry.
                tbBillList.tbBillList = m.GetList();
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
        /// <summary>
        /// 根据编号获取结果集
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost("GetById")]
        public ResponseResult GetById(int id)
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // The id has no [FromBody], so [ApiController] binds it from the query string.
                tbBillList.tbBillList = m.GetById(id);
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
        /// <summary>
        /// 根据主键删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [HttpPost("DeleteByIds")]
        public ResponseResult DeleteByIds([FromBody] object[] ids)
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // The ids arrive as an untyped JSON array and are passed to the manager unchanged.
                tbBillList.tbBillList = m.DeleteByIds(ids);
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost("Insert")]
        public ResponseResult Add([FromBody] SalesOrder data)
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // The route is "Insert" while the method is named Add, so clients call .../Insert.
                tbBillList.tbBillList = m.Insert(data);
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost("InsertReturnIdentity")]
        public ResponseResult InsertReturnIdentity([FromBody] SalesOrder data)
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // The manager's return value is placed unchanged under tbBillList.
                tbBillList.tbBillList = m.InsertReturnIdentity(data);
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost("Update")]
        public ResponseResult Update([FromBody] SalesOrder data)
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // The body's SalesOrder goes straight to the manager, without the logging done in
                // the receive actions.
                tbBillList.tbBillList = m.Update(data);
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
    }
}
