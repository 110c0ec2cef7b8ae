/*
 * Exposes sales return notices through HTTP POST actions under api/SalesReturnNotice, each
 * forwarding to SalesReturnNoticeManager. Save and SaveList also build a MessageCenter entry
 * holding the table name, the action URL, the method and the JSON-serialized request. That entry
 * is saved through MessageCenterManager whether the manager call succeeds or throws, and Result
 * and DealWith record which outcome occurred. The other actions only wrap the manager result under
 * tbBillList in a status-0 ResponseResult and send exceptions through
 * ResponseResult.ResponseError.
 */
using Microsoft.AspNetCore.Mvc;
using MES.Service.Modes;
using MES.Service.Modes.BasicData;
using Microsoft.AspNetCore.Http;
using MES.Service.service.BasicData;
using MES.Service.util;
using MES.Service.service;
using MES.Service.Dto;
using MES.Service.Dto.webApi;

namespace MESApplication.Controllers.BasicData
{
    /// <summary>
    /// 退货通知单
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    public class SalesReturnNoticeController : ControllerBase
    {
        /// <summary>
        /// These three values are copied into every MessageCenter entry. URL has the action name
        /// appended to it, so Save records URL followed by "Save".
        /// </summary>
        private readonly string TableName = "SALES_RETURN_NOTICE";
        private readonly string URL = "http://localhost:10054/api/SalesReturnNotice/";
        private readonly string METHOD = "POST";
        private readonly MessageCenterManager _manager = new MessageCenterManager();
        private readonly SalesReturnNoticeManager m = new SalesReturnNoticeManager();

		
		/// <summary>
		/// The body binds to SaleReturnNotice, while Insert and Update bind SalesReturnNotice.
		/// Under ApiController a complex parameter like this is read from the JSON body even
		/// without FromBody.
		/// </summary>
		[HttpPost("Save")]
		public ResponseResult Save(SaleReturnNotice saleReturnNotice)
		{
            // The entry is filled before the try, so the success path and the failure path both
            // save the same request data. An empty list would be serialized as "[]".
            MessageCenter messageCenter = new MessageCenter();
            messageCenter.TableName = TableName;
            messageCenter.Url = URL + "Save";
            messageCenter.Method = METHOD;
            messageCenter.Data = Newtonsoft.Json.JsonConvert.SerializeObject(saleReturnNotice);
            messageCenter.Status = 1;
            messageCenter.CreateBy = "PL017";
            try
            {
                dynamic obj = new System.Dynamic.ExpandoObject();
                bool result = m.Save(saleReturnNotice);
                obj.tbBillList = result;
                // Result starts at 0 and becomes 1 only when Save returns true. If Save returns
                // false, the caller still gets status 0 and OK, while the log records Result 0
                // with DealWith 1.
                messageCenter.Result = 0;
                if (result) messageCenter.Result = 1;
                messageCenter.DealWith = 1;
                // The log is written after the business call, so it reflects that call's outcome.
                // If this save throws, control moves to the catch, which writes an entry with
                // DealWith 0.
                _manager.save(messageCenter);
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }
            catch (Exception e)
            {
                // On failure the entry gets Result 0, DealWith 0 and the exception message in
                // ResultData. The response is built here with status 1 and the message in both
                // message and data, rather than through ResponseError.
                messageCenter.Result = 0;
                messageCenter.DealWith = 0;
                messageCenter.ResultData = e.Message;
                _manager.save(messageCenter);
                return new ResponseResult() { status = 1, message = e.Message, data = e.Message };
            }
		}

		
		[HttpPost("SaveList")]
		public ResponseResult SaveList(List<SaleReturnNotice> units)
		{
            MessageCenter messageCenter = new MessageCenter();
            messageCenter.TableName = TableName;
            messageCenter.Url = URL + "SaveList";
            messageCenter.Method = METHOD;
            messageCenter.Data = Newtonsoft.Json.JsonConvert.SerializeObject(units);
            messageCenter.Status = 1;
            messageCenter.CreateBy = "PL017";
            try
            {
                // Follows the same logging flow as Save, but the whole list goes through one
                // manager call. Result becomes 1 only if SaveList returns true for the batch.
                bool result = m.SaveList(units);
                dynamic obj = new System.Dynamic.ExpandoObject();
                obj.tbBillList = result;
                messageCenter.Result = 0;
                messageCenter.DealWith = 1;
                if (result) messageCenter.Result = 1;
                _manager.save(messageCenter);
                return new ResponseResult() { status = 0, message = "OK", data = obj };

            }
            catch (Exception e)
            {
                messageCenter.Result = 0;
                messageCenter.DealWith = 0;
                messageCenter.ResultData = e.Message;
                _manager.save(messageCenter);
                // The failure response and entry are built the same way as in Save. A failing
                // batch therefore leaves one entry with DealWith 0 for the whole list.
                return new ResponseResult() { status = 1, message = e.Message, data = e.Message };
            }
		}


		/// <summary>
		/// 返回全部列表
		/// </summary>
		/// <returns></returns>
		[HttpPost("GetList")]

		public ResponseResult GetList()
        {
			try{
                dynamic obj = new System.Dynamic.ExpandoObject();
                obj.tbBillList = m.GetList();
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }catch(Exception e){
                return ResponseResult.ResponseError(e);
            }
        }

        /// <summary>
        /// 返回详细信息
        /// </summary>
        /// <returns></returns>
        [HttpPost("GetById")]
        public ResponseResult GetById(int id)
        {
			try{
                dynamic obj = new System.Dynamic.ExpandoObject();
                // With no route template, id binds from the query string under ApiController.
                obj.tbBillList = m.GetById(id);
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }catch(Exception e){
                return ResponseResult.ResponseError(e);
            }
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <returns></returns>
        [HttpPost("DeleteByIds")]
        public ResponseResult DeleteByIds([FromBody]object[] ids)
        {
			try{
                dynamic obj = new System.Dynamic.ExpandoObject();
                // ids arrive as a JSON array in the body and pass to the manager as untyped
                // objects.
                obj.tbBillList = m.DeleteByIds(ids);
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }catch(Exception e){
                return ResponseResult.ResponseError(e);
            }
        }

        [HttpPost("Insert")]
        public ResponseResult Add([FromBody] SalesReturnNotice data)
        {
			try{
                dynamic obj = new System.Dynamic.ExpandoObject();
                obj.tbBillList = m.Insert(data);
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }catch(Exception e){
                return ResponseResult.ResponseError(e);
            }
        }

        [HttpPost("InsertReturnIdentity")]
        public ResponseResult InsertReturnIdentity([FromBody] SalesReturnNotice data)
        {
			try{
                dynamic obj = new System.Dynamic.ExpandoObject();
                // Binds the same body type as Insert and returns whatever InsertReturnIdentity
                // gives back, under tbBillList.
                obj.tbBillList = m.InsertReturnIdentity(data);
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }catch(Exception e){
                return ResponseResult.ResponseError(e);
            }
        }

        /// <summary>
        /// 更改
        /// </summary>
        /// <param name="data"></param>
        [HttpPost("Update")]
        public ResponseResult Update([FromBody] SalesReturnNotice data)
        {
			try{
                dynamic obj = new System.Dynamic.ExpandoObject();
                obj.tbBillList = m.Update(data);
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }catch(Exception e){
                return ResponseResult.ResponseError(e);
            }
        }
    }
}
