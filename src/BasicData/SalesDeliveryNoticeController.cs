/*
 * Exposes sales delivery notice data through POST routes and hands all storage work to one manager
 * instance. The Save and SaveList routes also build a MessageCenter record of each request,
 * holding the table name, route, method and serialized payload. They store that record through a
 * second manager once the save returns or throws, so every call leaves a log entry with its
 * outcome. The other routes only wrap what the manager returns. Every success puts the result
 * under tbBillList with status 0.
 */
using System.Dynamic;
using MES.Service.Dto.webApi;
using MES.Service.Modes;
using MES.Service.service;
using MES.Service.service.BasicData;
using MES.Service.util;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MESApplication.Controllers.BasicData;


[ApiController]
[Route("api/[controller]")]
public class SalesDeliveryNoticeController : ControllerBase
{


    /// <summary>
    /// Stores one MessageCenter record for each Save or SaveList call. Like m, it is created anew
    /// with each controller instance.
    /// </summary>
    private readonly MessageCenterManager _manager = new MessageCenterManager();
    /// <summary>
    /// Performs every read and write that the routes below expose.
    /// </summary>
    private readonly SalesDeliveryNoticeManager m = new SalesDeliveryNoticeManager();
    /// <summary>
    /// These three values are copied into each log record. URL is a base to which the action name,
    /// such as "Save", is appended.
    /// </summary>
    private readonly string METHOD = "POST";
    private readonly string TableName = "SALES_DELIVERY_NOTICE";
    private readonly string URL = "http://localhost:10054/api/SalesDeliveryNotice/";



    /// <summary>
    ///     插入或修改(基于model主键)
    /// </summary>
    /// <returns></returns>
    [HttpPost("Save")]
    public ResponseResult Save(SaleDeliveryNotice saleDeliveryNotice)
    {

        // The record is filled before the try block so that both the success and failure branches
        // store the same request details.
        var msg = new MessageCenter();
        msg.TableName = TableName;
        msg.Url = URL + "Save";
        msg.Method = METHOD;
        // The input is serialized before the save runs, so the log holds the payload as it was
        // received.
        msg.Data = JsonConvert.SerializeObject(saleDeliveryNotice);
        msg.Status = 1;
        msg.CreateBy = "PL017";

        try
        {
            dynamic data = new ExpandoObject();
            var result = m.Save(saleDeliveryNotice);
            data.tbBillList = result;
            // Result mirrors the boolean from m.Save: 1 for true and 0 for false. DealWith 1 marks
            // that the call finished without an exception, even when the result is false.
            msg.Result = 0;
            if (result)
                msg.Result = 1;
            msg.DealWith = 1;
            // The log is stored before the response is built. If this call throws, the catch block
            // runs and stores msg again with DealWith 0.
            _manager.save(msg);

            return new ResponseResult
            {
                status = 0,
                message = "OK",
                data = data
            };
        }
        catch (Exception exc)
        {
            // On failure both flags are 0 and the exception text is kept in ResultData. The same
            // text is returned as message and data with status 1.
            msg.Result = 0;
            msg.DealWith = 0;
            msg.ResultData = exc.Message;
            _manager.save(msg);

            return new ResponseResult
            {
                status = 1,
                message = exc.Message,
                data = exc.Message
            };
        }

    }


    /// <summary>
    ///    插入列表
    /// </summary>
    /// <returns></returns>
    [HttpPost("SaveList")]
    public ResponseResult SaveList(List<SaleDeliveryNotice> units)
    {
        // Follows the same logging flow as Save, with the whole list serialized as one payload.
        var msg = new MessageCenter();
        msg.TableName = TableName;
        msg.Url = URL + "SaveList";
        msg.Method = METHOD;
        msg.Data = JsonConvert.SerializeObject(units);
        msg.Status = 1;
        msg.CreateBy = "PL017";

        try
        {


            dynamic data = new ExpandoObject();
            // Returns one boolean for the whole list, so the log cannot tell which items failed.
            var result = m.SaveList(units);
            data.tbBillList = result;
            msg.Result = 0;
            if (result)
                msg.Result = 1;
            msg.DealWith = 1;
            _manager.save(msg);
            return new ResponseResult
            {
                status = 0,
                message = "OK",
                data = data
            };

        }
        catch (Exception exc)
        {

            msg.Result = 0;
            msg.DealWith = 0;
            msg.ResultData = exc.Message;
            _manager.save(msg);

            return new ResponseResult
            {
                status = 1,
                message = exc.Message,
                data = exc.Message
            };

        }

    }


    /// <summary>
    /// From here on the routes write no log record, and any exception becomes
    /// ResponseResult.ResponseError.
    /// </summary>
    [HttpPost("GetList")]
    public ResponseResult GetList()
    {
        try
        {
            dynamic data = new ExpandoObject();
            data.tbBillList = m.GetList();
            return new ResponseResult
            {
                status = 0,
                message = "OK",
                data = data
            };
        }
        catch (Exception exc)
        {
            return ResponseResult.ResponseError(exc);
        }
    }

    /// <summary>
    /// With ApiController, the int id is bound from the route or query string, not from the body.
    /// </summary>
    [HttpPost("GetById")]
    public ResponseResult GetById(int id)
    {
        try
        {
            dynamic data = new ExpandoObject();
            data.tbBillList = m.GetById(id);
            return new ResponseResult
            {
                status = 0,
                message = "OK",
                data = data
            };
        }
        catch (Exception exc)
        {
            return ResponseResult.ResponseError(exc);
        }
    }

    /// <summary>
    /// The ids come from the JSON body as untyped values and are passed to the manager unchanged.
    /// </summary>
    [HttpPost("DeleteByIds")]
    public ResponseResult DeleteByIds([FromBody] object[] ids)
    {
        try
        {
            dynamic data = new ExpandoObject();
            data.tbBillList = m.DeleteByIds(ids);
            return new ResponseResult
            {
                status = 0,
                message = "OK",
                data = data
            };
        }
        catch (Exception exc)
        {
            return ResponseResult.ResponseError(exc);
        }
    }

    /// <summary>
    /// The Insert route maps to Add. It takes SalesDeliveryNotice, a different type from the
    /// SaleDeliveryNotice that Save receives.
    /// </summary>
    [HttpPost("Insert")]
    public ResponseResult Add([FromBody] SalesDeliveryNotice data)
    {
        try
        {
            dynamic responseBody = new ExpandoObject();
            responseBody.tbBillList = m.Insert(data);
            return new ResponseResult
            {
                status = 0,
                message = "OK",
                data = responseBody
            };
        }
        catch (Exception exc)
        {
            return ResponseResult.ResponseError(exc);
        }
    }


    /// <summary>
    /// Whatever m.InsertReturnIdentity returns is placed under tbBillList unchanged.
    /// </summary>
    [HttpPost("InsertReturnIdentity")]
    public ResponseResult InsertReturnIdentity([FromBody] SalesDeliveryNotice data)
    {
        try
        {
            dynamic responseBody = new ExpandoObject();
            responseBody.tbBillList = m.InsertReturnIdentity(data);
            return new ResponseResult
            {
                status = 0,
                message = "OK",
                data = responseBody
            };
        }
        catch (Exception exc)
        {
            return ResponseResult.ResponseError(exc);
        }
    }


    /// <summary>
    /// Passes the body straight to m.Update and returns its result under tbBillList.
    /// </summary>
    [HttpPost("Update")]
    public ResponseResult Update([FromBody] SalesDeliveryNotice data)
    {
        try
        {
            dynamic responseBody = new ExpandoObject();
            responseBody.tbBillList = m.Update(data);
            return new ResponseResult
            {
                status = 0,
                message = "OK",
                data = responseBody
            };
        }
        catch (Exception exc)
        {
            return ResponseResult.ResponseError(exc);
        }
    }
}
