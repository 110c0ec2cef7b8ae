/*
 * Exposes the MessageCenter records as POST endpoints under api/MessageCenter. Each action hands
 * its input to MessageCenterManager, or to GetErpParametersServer for resending. It wraps whatever
 * comes back in an anonymous object under the key tbBillList and returns a ResponseResult with
 * status 0 and message "OK". Any exception thrown while parsing input or in the service call is
 * caught in the same action and turned into an error ResponseResult, so no exception leaves the
 * controller. The actions share no state except the two service objects held as fields.
 */
using Microsoft.AspNetCore.Mvc;
using MES.Service.Modes;
using MES.Service.service;
using MES.Service.util;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;

namespace MESApplication.Controllers.Base
{
    //MessageCenter表控制器
    [ApiController]
    [Route("api/[controller]")]
    public class MessageCenterController : ControllerBase
    {
        /// <summary>
        /// Handles every read, write, delete and status change on MessageCenter records. It is
        /// created again with each controller instance rather than injected.
        /// </summary>
        MessageCenterManager m = new MessageCenterManager();
        /// <summary>
        /// Only Resend uses this service; the other actions go through the manager.
        /// </summary>
        GetErpParametersServer ErpParametersServer = new GetErpParametersServer();
        
        [HttpPost("ResetUpdate")]
        public ResponseResult ResetUpdate([FromBody] MessageCenter data)
        {
            try
            {
                // Every action returns this same shape, with the payload under tbBillList, so
                // clients read the result from one place.
                var tbBillList = new
                {
                   tbBillList= m.ResetUpdate(data)
                };
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                // ResponseError builds the failure response from the exception, so the caller gets
                // a result object instead of an unhandled error.
                return ResponseResult.ResponseError(ex);
            }
        }
        [HttpPost("Resend")]
        public ResponseResult Resend(MessageCenter data)
        {
            try
            {
                // The parameter has no [FromBody], but under [ApiController] a complex type is
                // still bound from the request body.
                var tbBillList = new
                {
                    tbBillList = ErpParametersServer.Resend(data)
                };
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }

        [HttpPost("SetError")]
        public ResponseResult SetError([FromBody] MessageCenter data)
        {
            try
            {
                var tbBillList = new
                {
                    tbBillList =  m.SetError(data)
                };
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }

        [HttpPost("GetByPid")]
        public ResponseResult GetByPid([FromBody] JObject data)
        {
            try
            {
                // If pid is missing, data["pid"] is null and ToString throws; a non-numeric value
                // makes Convert.ToDecimal throw. Either way the catch returns an error response.
                decimal pid =Convert.ToDecimal( data["pid"].ToString());
                var entity = m.GetById(pid);
                // The records whose Pid equals the given id are loaded first, and the record with
                // that id is appended at the end. For example, pid 5 with children 7 and 8 yields
                // [7, 8, 5].
                var list = m.GetList(it=>it.Pid==pid);
                list.Add(entity);
                var tbBillList = new
                {
                    tbBillList = list
                };
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }

        [HttpPost("getPushFailed")]
        public ResponseResult getPushFailed(MessageCenter query)
        {
            try
            {
                // As in Resend, the query object is bound from the body. Its fields are passed on
                // as the filter for the paged lookup of failed pushes.
                var data = new
                {
                    tbBillList = m.GetPushFailedPage(query)
                };
                return new ResponseResult { status = 0, message = "OK", data = data };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }

        //查询所有 MessageCenter表 
        [HttpPost("GetList")]
        public ResponseResult GetList()
        {
            try
            {
                var data = new
                {
                    tbBillList = m.GetList()
                };
                return new ResponseResult { status = 0, message = "OK", data = data };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
        //根据主键查询 MessageCenter表
        [HttpPost("GetById")]
        public ResponseResult GetById([FromBody] JObject data)
        {
            try
            {
                // Parsed the same way as pid in GetByPid, so a missing or non-numeric id ends in
                // the error response.
                decimal id =Convert.ToDecimal( data["id"].ToString());
                var tbBillList = new
                {
                    tbBillList = m.GetById(id)
                };
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }

        //删除
        [HttpPost("DeleteByIds")]
        public ResponseResult DeleteByIds([FromBody] object[] ids)
        {
            try
            {
                // The ids come from a JSON array in the body and are passed to the manager
                // untyped, as object values.
                var data = new
                {
                    tbBillList = m.DeleteByIds(ids)
                };
                return new ResponseResult { status = 0, message = "OK", data = data };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
        //增加
        [HttpPost("Insert")]
        public ResponseResult Add([FromBody] MessageCenter data)
        {
            try
            {
                // The route is Insert, but the action is Add and it calls the manager's save
                // method.
                var tbBillList = new
                {
                    tbBillList = m.save(data)
                };
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
        //增加 返回主键
        [HttpPost("InsertReturnIdentity")]
        public ResponseResult InsertReturnIdentity([FromBody] MessageCenter data)
        {
            try
            {
                // Unlike Insert, the payload here is whatever InsertReturnIdentity returns for the
                // new row.
                var tbBillList = new
                {
                    tbBillList = m.InsertReturnIdentity(data)
                };
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
          
        }
        //更新
        [HttpPost("Update")]
        public ResponseResult Update([FromBody] MessageCenter data)
        {
            try
            {
                // The payload is the manager's Update result, wrapped like the other actions.
                var tbBillList = new
                {
                    tbBillList = m.Update(data)
                };
                return new ResponseResult { status = 0, message = "OK", data = tbBillList };
            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }
        }
    }
}
