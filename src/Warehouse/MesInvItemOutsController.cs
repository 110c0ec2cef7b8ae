/*
 * Exposes warehouse outbound operations as HTTP POST endpoints, each a thin wrapper that forwards
 * its bound argument to one call on the MesInvItemOutsManager field. Every action follows the same
 * path: it calls the manager, puts the returned value on an ExpandoObject under the single
 * property tbBillList, and returns a ResponseResult with status 0 and message "OK". Any exception
 * from the manager is caught inside the action and turned into a response by
 * ResponseResult.ResponseError, so the exception does not propagate out of the action. The
 * controller adds no validation or logic of its own between the request and the manager.
 */
using MES.Service.Dto.service;
using MES.Service.Modes;
using MES.Service.service.Warehouse;
using MES.Service.util;
using Microsoft.AspNetCore.Mvc;

namespace MESApplication.Controllers.Warehouse;

/// <summary>
/// The [controller] token is replaced by the class name without its Controller suffix, so with each
/// action's own template a call such as GetPage is reached at POST api/MesInvItemOuts/GetPage.
/// </summary>
[Route("api/[controller]")]
[ApiController]
public class MesInvItemOutsController : ControllerBase
{
    /// <summary>
    /// One manager exists per controller instance, and ASP.NET Core creates a controller per
    /// request by default. It is built here with new rather than injected, so substituting it, for
    /// example in tests, means changing this line.
    /// </summary>
    readonly MesInvItemOutsManager manager = new MesInvItemOutsManager();
    
    #region
    
    /// <summary>
    /// Because the class is marked [ApiController], the complex WarehouseQuery parameter is bound
    /// from the JSON request body. A body that fails model validation gets an automatic 400
    /// response before this method runs, so the catch below never sees binding errors.
    /// </summary>
    [HttpPost("GetProductionPick")]
    public ResponseResult GetProductionPick(WarehouseQuery entity)
    {
        // The try covers both the manager call and the wrapping of its result, so whatever the
        // manager throws ends in ResponseError.
        try
        {
            // The ExpandoObject gives the payload a named member without a dedicated DTO class;
            // the tbBillList property exists only once it is assigned.
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetProductionPick(entity);
            // Status 0 marks success. Clients read the manager's result under data.tbBillList
            // whatever its type, whether a list, a page object or a single value.
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            // The exception is not rethrown or logged here; the response is whatever ResponseError
            // builds from it.
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    /// <summary>
    /// Any paging is left to the manager, which receives the whole query object, so page fields set
    /// by the client reach it without being read or checked here.
    /// </summary>
    [HttpPost("GetProductionPickPage")]
    public ResponseResult GetProductionPickPage(WarehouseQuery entity)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetProductionPickPage(entity);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    /// <summary>
    /// The query goes to the manager exactly as bound, with no check of its own before the audit
    /// runs.
    /// </summary>
    [HttpPost("AuditProduction")]
    public ResponseResult AuditProduction(WarehouseQuery query)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.AuditProduction(query);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    /// <summary>
    /// Whatever SaveProductionMessageCenter returns is sent back as data. A failure therefore only
    /// shows as an error response if the manager throws.
    /// </summary>
    [HttpPost("SaveProductionMessageCenter")]
    public ResponseResult SaveProductionMessageCenter(WarehouseQuery entity)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.SaveProductionMessageCenter(entity);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    #endregion
    
    #region 出库扫码
    
    /// <summary>
    /// Scanning goes through the same wrapper. The scanned value travels inside WarehouseQuery and
    /// is not parsed or checked in this controller.
    /// </summary>
    [HttpPost("ScanCode")]
    public ResponseResult ScanCode(WarehouseQuery entity)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.ScanCode(entity);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    /// <summary>
    /// Same wrapping as ScanCode; only the manager method differs.
    /// </summary>
    [HttpPost("GetScanBarcode")]
    public ResponseResult GetScanBarcode(WarehouseQuery entity)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetScanBarcode(entity);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    [HttpPost("SaveMessageCenter")]
    public ResponseResult SaveMessageCenter(WarehouseQuery entity)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.SaveMessageCenter(entity);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    #endregion
    
    #region 出库
    
    /// <summary>
    /// There is no parameter, so the request needs no body. The number comes back under tbBillList
    /// like every other result.
    /// </summary>
    [HttpPost("GetItemOutNo")]
    public ResponseResult GetItemOutNo()
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetItemOutNo();
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    /// <summary>
    /// Audit and the actions after it change state, yet each returns status 0 and "OK" regardless
    /// of what the manager reports, unless the manager throws.
    /// </summary>
    [HttpPost("Audit")]
    public ResponseResult Audit(WarehouseQuery query)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.Audit(query);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    [HttpPost("SetNFlag")]
    public ResponseResult SetNFlag(WarehouseQuery query)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.SetNFlag(query);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
        
    }
    
    /// <summary>
    /// DeApproveBefore and DeApprove are separate endpoints. This controller does not require that
    /// one is called before the other.
    /// </summary>
    [HttpPost("DeApproveBefore")]
    public ResponseResult DeApproveBefore(WarehouseQuery entity)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.DeApproveBefore(entity);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
        
    }

    [HttpPost("DeApprove")]
    public ResponseResult DeApprove(WarehouseQuery entity)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.DeApprove(entity);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
        
    }
    
    /// <summary>
    /// This is the only action that binds an OutItemDto instead of a WarehouseQuery. Under
    /// [ApiController] inference it is also read from the body.
    /// </summary>
    [HttpPost("SaveCombination")]
    public ResponseResult SaveCombination(OutItemDto dto)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.SaveCombination(dto);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
        
    }


    /// <summary>
    /// Like GetItemOutNo, this takes no input and simply returns the manager's value.
    /// </summary>
    [HttpPost("GetMaxItemOutNo")]
    public ResponseResult GetMaxItemOutNo()
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetMaxItemOutNo();
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    [HttpPost("GetPage")]
    public ResponseResult GetPage(WarehouseQuery query)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetPage(query);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    /// <summary>
    /// GetItems and GetSumItem receive the same WarehouseQuery type. Which fields each one uses is
    /// decided by the manager.
    /// </summary>
    [HttpPost("GetItems")]
    public ResponseResult GetItems(WarehouseQuery query)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetItems(query);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    [HttpPost("GetSumItem")]
    public ResponseResult GetSumItem(WarehouseQuery query)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetSumItem(query);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    
    /// <summary>
    /// The query is passed unchanged to SelectMaterials, and the result is returned under
    /// tbBillList.
    /// </summary>
    [HttpPost("SelectMaterials")]
    public ResponseResult SelectMaterials(WarehouseQuery query)
    {
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.SelectMaterials(query);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    
    #endregion

    #region 实体继承基类的方法

    //根据实体获取全部
    [HttpPost("GetList")]
    public ResponseResult GetList()
    {
        // No filter is sent from here, so the size of the response depends entirely on what the
        // manager's GetList returns.
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetList();
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    /// <summary>
    /// 根据Id查询数据 GetById
    /// </summary>
    /// <returns></returns>
    [HttpPost("GetById")]
    public ResponseResult GetById(int id)
    {
        // The int id is a simple type, so [ApiController] binds it from the query string rather
        // than the body, for example POST api/MesInvItemOuts/GetById?id=5.
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.GetById(id);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    /// <summary>
    /// 根据Id删除数据 DeleteByIds
    /// </summary>
    /// <returns></returns>
    [HttpPost("DeleteByIds")]
    public ResponseResult DeleteByIds([FromBody] object[] ids)
    {
        // The ids come from a JSON array body such as [1,2,3] and are handed to the manager as
        // object[] elements without conversion here.
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.DeleteByIds(ids);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    /// <summary>
    /// 新增数据 Add
    /// </summary>
    /// <returns></returns>
    [HttpPost("Insert")]
    public ResponseResult Add([FromBody] MesInvItemOuts data)
    {
        // Clients reach this action through the route Insert; the C# name Add is not part of the
        // URL.
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.Insert(data);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    /// <summary>
    /// 新增数据并且返回自增的主键值 InsertReturnIdentity
    /// </summary>
    /// <returns></returns>
    [HttpPost("InsertReturnIdentity")]
    public ResponseResult InsertReturnIdentity([FromBody] MesInvItemOuts data)
    {
        // Whatever InsertReturnIdentity returns is sent back under tbBillList, the same as
        // Insert's result above.
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.InsertReturnIdentity(data);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    /// <summary>
    /// 修改数据 Update
    /// </summary>
    /// <returns></returns>
    [HttpPost("Update")]
    public ResponseResult Update([FromBody] MesInvItemOuts data)
    {
        // The whole MesInvItemOuts entity from the body is passed on, so the manager's Update
        // decides which fields are written.
        try
        {
            dynamic tb = new System.Dynamic.ExpandoObject();
            tb.tbBillList = manager.Update(data);
            return new ResponseResult { status = 0, message = "OK", data = tb };
        }
        catch (Exception e)
        {
            return ResponseResult.ResponseError(e);
        }
    }
    #endregion

}
