/*
 * Exposes create, read, update and delete over HTTP POST for sales delivery notice detail records
 * by passing each request to one SalesDeliveryNoticeDetailManager and wrapping what it returns.
 * Every action builds an ExpandoObject whose only member, tbBillList, holds the manager's result,
 * and returns it with status 0 and message "OK". Any exception is handed to
 * ResponseResult.ResponseError instead. The controller keeps no state besides the manager field,
 * and the actions need no particular call order.
 */
using Microsoft.AspNetCore.Mvc;
using MES.Service.util;
using System;
using Microsoft.AspNetCore.Http;

using MES.Service.Modes;
using MES.Service.service.BasicData;
using MES.Service.Modes.BasicData;
using MES.Service.Dto;

namespace MESApplication.Controllers.BasicData
{
    /// <summary>
    /// 控制器
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
	public class SalesDeliveryNoticeDetailController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets its own
        /// manager instance from this initializer.
        /// </summary>
        private readonly SalesDeliveryNoticeDetailManager m = new SalesDeliveryNoticeDetailManager();
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        [HttpPost("GetList")]
        public ResponseResult GetList()
        {
            try
            {
                // The ExpandoObject is serialized as a JSON object with a single tbBillList
                // member, so clients read the result under that key rather than at the top level
                // of data.
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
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
                // The id has no [FromBody], so [ApiController] binds this simple parameter from
                // the query string even though the action is a POST.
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
                // The ids array arrives as the raw JSON body and is passed to the manager
                // unchanged, with no check on length or element type here.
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
        public ResponseResult Add([FromBody] SalesDeliveryNoticeDetail data)
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // The route is "Insert" while the C# method is named Add, so clients must call
                // .../Insert.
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
        public ResponseResult InsertReturnIdentity([FromBody] SalesDeliveryNoticeDetail data)
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // Whatever InsertReturnIdentity returns is placed unchanged under tbBillList.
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
        public ResponseResult Update([FromBody] SalesDeliveryNoticeDetail data)
        {
            try
            {
                dynamic tbBillList = new System.Dynamic.ExpandoObject();
                // The whole entity from the body goes to the manager as one update, without any
                // check in this action.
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
