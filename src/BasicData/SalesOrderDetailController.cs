/*
 * Exposes SalesOrderDetail records through HTTP POST actions under api/SalesOrderDetail. Each
 * action makes one call to SalesOrderDetailManager, places the result in an ExpandoObject under
 * tbBillList, and returns a ResponseResult with status 0 and message OK. If the manager throws,
 * the exception is turned into a response by ResponseResult.ResponseError instead. The controller
 * holds no state besides the manager, so the actions can be called in any order.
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
    /// 单据明细表
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    public class SalesOrderDetailController : ControllerBase
    {

        /// <summary>
        /// ASP.NET Core creates a new controller for each request by default, so each request gets
        /// its own manager instance and none is shared between requests.
        /// </summary>
        private readonly SalesOrderDetailManager m = new SalesOrderDetailManager();
        
        /// <summary>
        /// 返回全部列表
        /// </summary>
        /// <returns></returns>
        [HttpPost("GetList")]
        
        public ResponseResult GetList()
        {
			try{
                // The ExpandoObject wrapper gives every response the same JSON shape, an object
                // with a tbBillList property, whatever type the manager call returns.
                dynamic obj = new System.Dynamic.ExpandoObject();
                obj.tbBillList = m.GetList();
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }catch(Exception e){
                // The exception is not rethrown, so the HTTP call still completes and the error is
                // carried in the body that ResponseError builds.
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
			// id is a simple type with no route template, so under ApiController it binds from the
			// query string, for example GetById?id=5.
			try{
                dynamic obj = new System.Dynamic.ExpandoObject();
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
                // ids is read from a JSON array in the body and typed as object, so its elements
                // reach the manager without conversion to a key type.
                obj.tbBillList = m.DeleteByIds(ids);
                return new ResponseResult() { status = 0, message = "OK", data = obj };
            }catch(Exception e){
                return ResponseResult.ResponseError(e);
            }
        }

        [HttpPost("Insert")]
        public ResponseResult Add([FromBody] SalesOrderDetail data)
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
        public ResponseResult InsertReturnIdentity([FromBody] SalesOrderDetail data)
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
        public ResponseResult Update([FromBody] SalesOrderDetail data)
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
