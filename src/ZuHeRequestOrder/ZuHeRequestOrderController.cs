/*
 * Two POST endpoints under api/ZuHeRequestOrder accept a ZuHeRequestsOrder and answer 400 unless
 * its ComboSingle list holds at least one entry. They write each entry's RELEASE_NO to the debug
 * output, then pass the whole request to ZuHeRequestOrderManager: UpdateZHBS calls SaveZHBS and
 * ReleaseCombination calls deleateZHBS. The manager's result is returned with 200 through Ok. Any
 * exception becomes a 500 whose body includes the exception message.
 */
using System.Diagnostics;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Mvc;
using MES.Service.Dto.webApi.ZuHeRequestOrder;
using MES.Service.service;
using MES.Service.service.ZuHeRequestOrder;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

namespace MESApplication.Controllers.ZuHeRequestOrder;

[ApiController]
[Route("api/[controller]")]
public class ZuHeRequestOrderController : ControllerBase
{
    private readonly string METHOD = "POST";
    private readonly string TableName = "MES_QA_ITEMS_DETECT_01";
    private readonly string URL = "http://localhost:10054/api/ZuHeRequestOrder/";
    private readonly MessageCenterManager _manager = new();
    private readonly ZuHeRequestOrderManager m = new();

    /// <summary>
    ///     整机排产组合
    /// </summary>
    /// <token>true</token>
    [HttpPost("UpdateZHBS")]
    public IActionResult UpdateZHBS([FromBody] ZuHeRequestsOrder zuHeRequestsOrder)
    {
        try
        {
            // The || checks short-circuit, so Count is read only after both the request and
            // ComboSingle are known to be non-null.
            if (zuHeRequestsOrder == null || zuHeRequestsOrder.ComboSingle == null ||
                zuHeRequestsOrder.ComboSingle.Count == 0)
                return BadRequest("ComboSingle 必须是一个非空数组");

            // Debug.WriteLine is compiled only when DEBUG is defined, so release builds log
            // nothing here.
            foreach (var item in zuHeRequestsOrder.ComboSingle)
                //处理每个 ComboSingleItem
                Debug.WriteLine("RELEASE_NO: " + item.RELEASE_NO);

            var result = m.SaveZHBS(zuHeRequestsOrder);
            return Ok(result); //返回成功响应
        }
        catch (Exception ex)
        {
            // The raw exception message is appended to the response text sent to the caller.
            return StatusCode(500, "启动钉钉工作流实例失败: " + ex.Message);
        }
    }

    [HttpPost("ReleaseCombination")]
    public IActionResult ReleaseCombination([FromBody] ZuHeRequestsOrder zuHeRequestsOrder)
    {
        try
        {
            if (zuHeRequestsOrder == null || zuHeRequestsOrder.ComboSingle == null ||
                zuHeRequestsOrder.ComboSingle.Count == 0)
                return BadRequest("ComboSingle 必须是一个非空数组");

            foreach (var item in zuHeRequestsOrder.ComboSingle)
                //处理每个 ComboSingleItem
                Debug.WriteLine("RELEASE_NO: " + item.RELEASE_NO);

            // The request reaches deleateZHBS only after the same non-empty check that UpdateZHBS
            // applies.
            var result = m.deleateZHBS(zuHeRequestsOrder);
            return Ok(result); //返回成功响应
        }
        catch (Exception ex)
        {
            return StatusCode(500, "启动钉钉工作流实例失败: " + ex.Message);
        }
    }
}
