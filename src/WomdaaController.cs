/*
 * Exposes POST endpoints under api/Womdaa, each passing its input to one WomdaaManager and
 * wrapping whatever comes back in a ResponseResult. Every action follows the same shape: it builds
 * an ExpandoObject, stores the manager's return value under tbBillList, and replies with status 0
 * and message "OK". Any exception is returned as ResponseResult.ResponseError rather than escaping
 * as an HTTP failure. The actions share no state besides the manager field and need no particular
 * call order.
 */
using Microsoft.AspNetCore.Mvc;
using MES.Service.Modes;
using MES.Service.service;
using MES.Service.util;
namespace MESApplication.Controllers;

[ApiController]
[Route("api/[controller]")]
public class WomdaaController: ControllerBase
{
    /// <summary>
    /// Created along with the controller and used by every action; the controller never replaces
    /// it.
    /// </summary>
    private readonly WomdaaManager m = new WomdaaManager();

    /// <summary>
    /// 更新调试1
    /// </summary>
    /// <token>true</token>
    [HttpPost("TestUpdate")]
    public ResponseResult TestUpdate([FromBody] Womdaa data)
    {
        try
        {
            // The ExpandoObject gives every response the same data.tbBillList shape, whatever type
            // the manager returns.
            dynamic res = new System.Dynamic.ExpandoObject();
            // TestUpdate takes the same Womdaa body as Update but calls a separate manager method;
            // the controller handles both results identically.
            res.tbBillList = m.TestUpdate(data);
            return new ResponseResult { status = 0, message = "OK", data = res };
        }
        catch (Exception ex)
        {
            // Exceptions from the manager stop here, so the client receives a ResponseResult built
            // from the exception instead of the success body.
            return ResponseResult.ResponseError(ex);
        }
    }
    /// <summary>
    ///获取列表
    /// </summary>
    [HttpPost("GetList")]
    public ResponseResult GetList()
    {
        try
        {
            dynamic res = new System.Dynamic.ExpandoObject();
            res.tbBillList = m.GetList();
            return new ResponseResult { status = 0, message = "OK", data = res };
        }
        catch (Exception ex)
        {
            return ResponseResult.ResponseError(ex);
        }
    }
    /// <summary>
    /// 按照ID查询
    /// </summary>
    [HttpPost("GetById")]
    public ResponseResult GetById(int id)
    {
        try
        {
            dynamic res = new System.Dynamic.ExpandoObject();
            // With no [FromBody], id is bound from the query string. A missing value binds as 0,
            // while a non-numeric one fails model binding and [ApiController] answers 400 before
            // this body runs.
            res.tbBillList = m.GetById(id);
            return new ResponseResult { status = 0, message = "OK", data = res };
        }
        catch (Exception ex)
        {
            return ResponseResult.ResponseError(ex);
        }
    }
    ///<summary>
    /// 按照ID删除多条记录
    ///</summary>
    [HttpPost("DeleteByIds")]
    public ResponseResult DeleteByIds([FromBody] object[] ids)
    {
        try
        {
            dynamic res = new System.Dynamic.ExpandoObject();
            // ids are taken from the JSON body as an untyped array, so no element type is checked
            // here before DeleteByIds receives them.
            res.tbBillList = m.DeleteByIds(ids);
            return new ResponseResult { status = 0, message = "OK", data = res };
        }
        catch (Exception ex)
        {
            return ResponseResult.ResponseError(ex);
        }
    }
     /// <summary>
    /// 添加
    /// </summary>
    /// <token>true</token>
    [HttpPost("Insert")]
    public ResponseResult Add([FromBody] Womdaa data)
    {
        try
        {
            dynamic res = new System.Dynamic.ExpandoObject();
            res.tbBillList = m.Insert(data);
            return new ResponseResult { status = 0, message = "OK", data = res };
        }
        catch (Exception ex)
        {
            return ResponseResult.ResponseError(ex);
        }
    }
    /// <summary>
    /// 添加并返回自增ID
    /// </summary>
    /// <token>true</token>
    [HttpPost("InsertReturnIdentity")] 
    public ResponseResult InsertReturnIdentity([FromBody] Womdaa data)
    { 
        try
        {
            dynamic res = new System.Dynamic.ExpandoObject();
            // Even the value returned by InsertReturnIdentity is placed under tbBillList, so
            // callers read it from the same key as the other actions.
            res.tbBillList = m.InsertReturnIdentity(data);
            return new ResponseResult { status = 0, message = "OK", data = res };
        }
        catch (Exception ex)
        {
            return ResponseResult.ResponseError(ex);
        }
    }
    /// <summary>
    /// 更新
    /// </summary>
    /// <token>true</token>
    [HttpPost("Update")]    
    public ResponseResult Update([FromBody] Womdaa data)
    { 
        try
        {
            dynamic res = new System.Dynamic.ExpandoObject();
            res.tbBillList = m.Update(data);
            return new ResponseResult { status = 0, message = "OK", data = res };
        }
        catch (Exception ex)
        {
            return ResponseResult.ResponseError(ex);
        }
    }


}
