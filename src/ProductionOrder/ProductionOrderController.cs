/*
 * Receives ERP production orders, stores them through ProductionOrderManager and writes one
 * MessageCenter record for each Save or SaveList call. Each record holds the table name, the base
 * URL plus the action name, the method and the JSON payload. Result is 1 only when the manager
 * returns true, and DealWith is 1 when the try block finishes without an exception. GetList and
 * the save actions put their result under tbBillList on an ExpandoObject inside a ResponseResult,
 * while GetFileUrl returns the manager's detail result directly.
 */
using MES.Service.Dto.webApi.ProductionOrder;
using MES.Service.Modes;
using MES.Service.Modes.ProductionOrder;
using MES.Service.service;
using MES.Service.util;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Diagnostics;
using Microsoft.Extensions.Hosting;
using SqlSugar;
using System;
using System.Diagnostics;
using System.Dynamic;

namespace MESApplication.Controllers.ProductionOrder
{
    [Route("api/[controller]")]
    [ApiController]
    public class ProductionOrderController : ControllerBase
    {
        private readonly ProductionOrderManager m = new ProductionOrderManager();

        [HttpPost("GetList")]
        public ResponseResult GetList()
        {
            try
            {

                dynamic obj = new ExpandoObject();


                // The dynamic property nests the list under the key tbBillList in the JSON
                // response.
                obj.tbBillList = m.GetList();

                return new ResponseResult { status = 0, message = "OK", data = obj };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
        /// <summary>
        /// These fields fill each MessageCenter record built by Save and SaveList.
        /// </summary>
        private readonly MessageCenterManager _manager = new MessageCenterManager();
        private readonly string TableName = "MES_PRODUCTION_ORDER";
            private readonly string URL = "http://localhost:10054/api/ProductionOrder/";
            private readonly string METHOD = "POST";

        [HttpPost("Save")]
        public ResponseResult Save(ErpProductionOrder erpProductionOrder)
        {
            MessageCenter messageCenter = new MessageCenter();
            messageCenter.TableName = TableName;
            messageCenter.Url = URL + "Save";
            messageCenter.Method = METHOD;
            // The payload is serialized before the try block, so it is recorded even when the save
            // throws.
            messageCenter.Data = Newtonsoft.Json.JsonConvert.SerializeObject(erpProductionOrder);
            messageCenter.Status = 1;
            messageCenter.CreateBy = "USER001";
            try
            {
                
                dynamic obj = new ExpandoObject();
                var dbResult = m.Save(erpProductionOrder);
                obj.tbBillList = dbResult;
                // Result starts at 0 and becomes 1 only on a true return.
                messageCenter.Result = 0;
                if (dbResult) messageCenter.Result = 1;
                messageCenter.DealWith = 1;
                _manager.save(messageCenter);
                return new ResponseResult { status = 0, message = "OK", data = obj };

            }
            catch (Exception ex)
            {
                // On failure both flags are 0, and the exception message goes into ResultData
                // before the record is saved.
                messageCenter.Result = 0;
                messageCenter.DealWith = 0;
                messageCenter.ResultData = ex.Message;
                _manager.save(messageCenter);
                return ResponseResult.ResponseError(ex);
            }
        }
        [HttpPost("SaveList")]
        public ResponseResult SaveList(List<ErpProductionOrder> erpProductionOrder)
        {
            MessageCenter messageCenter = new MessageCenter();

            messageCenter.TableName = TableName;
            messageCenter.Url = URL + "SaveList";
            messageCenter.Method = METHOD;
            messageCenter.Data = Newtonsoft.Json.JsonConvert.SerializeObject(erpProductionOrder);
            messageCenter.Status = 1;
            messageCenter.CreateBy = "USER001";
            try
            {

                dynamic obj = new ExpandoObject();
                // The whole batch goes to the manager in one call and is logged as a single
                // record, however many orders it holds.
                var dbResult = m.SaveList(erpProductionOrder);
                obj.tbBillList = dbResult;
                messageCenter.Result = 0;
                if (dbResult) messageCenter.Result = 1;
                messageCenter.DealWith = 1;
                _manager.save(messageCenter);
                return new ResponseResult { status = 0, message = "OK", data = obj };

            }
            catch (Exception ex)
            {
                messageCenter.Result = 0;
                messageCenter.DealWith = 0;
                messageCenter.ResultData = ex.Message;
                _manager.save(messageCenter);
                return ResponseResult.ResponseError(ex);
            }
        }

        [HttpPost("GetFileUrl")]
        public IActionResult StartGetUrl(string imageUrl)
        {
            try
            {
                Debug.WriteLine(imageUrl);
                // imageUrl is passed unchanged to GetProductionDetail. Debug.WriteLine output
                // appears only in DEBUG builds.
                var providerResult = m.GetProductionDetail(imageUrl);
                Debug.WriteLine(providerResult);
                return Ok(providerResult);
            }
            catch (Exception ex)
            {
                return StatusCode(500, "启动钉钉工作流实例失败: " + ex.Message);
            }
        }
    }
}
