/*
 * Starts an external process for a QC issue, links the returned instance id to the release number,
 * and saves ERP QC issue results with a MessageCenter log entry. StartDingtalkProcess first
 * URL-decodes the request's string properties in place. It then calls GetProcessNo, pulls
 * InstanceId out of the JSON in the returned text and stores it with SaveProcessNo. Save records
 * the payload, URL and method, with Result 1 on a true return and DealWith 0 when an exception is
 * caught.
 */
using Microsoft.AspNetCore.Mvc;
using MES.Service.Dto.webApi;
using System.Web;
using Newtonsoft.Json.Linq;
using MES.Service.Modes;
using MES.Service.Modes.QcIssueResult;
using MES.Service.util;
using System.Dynamic;
using System.Text;
using Newtonsoft.Json;
using MES.Service.service;
using SqlSugar;
using MES.Service.service.QcIssueResult;
using MES.Service.Dto.webApi.QcIssueResult;

namespace MESApplication.Controllers.QcIssueResult
{
    [Route("api/[controller]")]
    [ApiController]
    public class QcIssueResultController : ControllerBase
    {
        private readonly QcIssueResultManager m = new QcIssueResultManager();

        [HttpPost("GetProcessNo")]
        public IActionResult StartDingtalkProcess([FromBody] GetQcIssueResultDetail getQcIssueResultDetail)
        {
            try
            {

                // Decoding happens first so that GetProcessNo and the debug dump see the decoded
                // values.
                DecodeUrlEncodedProperties(getQcIssueResultDetail);
                var providerResult = m.GetProcessNo(getQcIssueResultDetail);
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(getQcIssueResultDetail, Formatting.Indented);
                System.Diagnostics.Debug.WriteLine("getQcIssueResultDetail: " + json);

                //提取子字符串
                int jsonStart = providerResult.IndexOf("{");
                if (jsonStart < 0) return StatusCode(500, "启动钉钉工作流实例失败: " + providerResult);
                string jsonPart = providerResult.Substring(jsonStart);

                // 将JSON部分解析为JObject
                var tempObj = JObject.Parse(jsonPart);

                // A missing InstanceId key yields null here, so ToString throws and the catch
                // returns 500 without saving anything.
                var InstanceId = tempObj["InstanceId"].ToString();

                m.SaveProcessNo(getQcIssueResultDetail.ReleaseNo, InstanceId);

                // The full provider text, prefix included, is returned, not just the parsed
                // object.
                return Ok(providerResult);
            }
            catch (Exception ex)
            {
                return StatusCode(500, "启动钉钉工作流实例失败: " + ex.Message);
            }
        }
        /// <summary>
        /// 辅助方法：对对象中所有可写的字符串属性值进行URL解码
        /// </summary>
        /// <param name="obj">目标对象</param>
        private void DecodeUrlEncodedProperties(object obj)
        {
            if (obj == null) return;
            // Only public top-level properties are visited; string properties inside nested
            // objects keep their encoded values.
            var properties = obj.GetType().GetProperties();
            foreach (var prop in properties)
            {
                if (prop.PropertyType == typeof(string) && prop.CanWrite)
                {
                    var value = prop.GetValue(obj) as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        // UrlDecode turns + into a space and %XX sequences into UTF-8 characters,
                        // so a%20b+c becomes a b c. Null or empty values are skipped.
                        string decodedValue = System.Web.HttpUtility.UrlDecode(value, Encoding.UTF8);
                        prop.SetValue(obj, decodedValue);
                    }
                }
            }
        }

        private readonly MessageCenterManager _manager = new MessageCenterManager();
        private readonly string TableName = "MES_QCISSUE_RESULT";
        private readonly string URL = "http://localhost:10054/api/QcIssueResult/";
        private readonly string METHOD = "POST";
        [HttpPost("Save")]
        public ResponseResult Save(ErpQcIssueResult erpQcIssueResult)
        {
            MessageCenter messageCenter = new MessageCenter();
            messageCenter.TableName = TableName;
            messageCenter.Url = URL + "Save";
            messageCenter.Method = METHOD;
            messageCenter.Data = Newtonsoft.Json.JsonConvert.SerializeObject(erpQcIssueResult);
            messageCenter.Status = 1;
            messageCenter.CreateBy = "USER001";
            try
            {
                dynamic obj = new ExpandoObject();
                var dbResult = m.Save(erpQcIssueResult);
                obj.tbBillList = dbResult;
                // Result becomes 1 only when the manager returns true; a caught exception records
                // Result 0, DealWith 0 and the exception message.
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
    }
}
