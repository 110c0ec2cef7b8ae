using MES.Service.Modes;
using MES.Service.util;
using Newtonsoft.Json.Linq;

namespace MES.Service.service;

/// <summary>Sends messages to their Url, the ERP's as a rule.</summary>
public class GetErpParametersServer
{
    /// <summary>
    /// Sends the message's data as a JSON body; success is a 2xx answer whose JSON status is 0.
    /// Records the outcome on the message and stores nothing.
    /// </summary>
    public bool Send(MessageCenter msg)
    {
        bool success;
        try
        {
            var response = Http.Send(new HttpMethod(msg.Method), msg.Url, msg.Data);
            msg.ResultData = response.Text();
            success = response.IsSuccessStatusCode && JObject.Parse(msg.ResultData)["status"]?.ToString() == "0";
        }
        catch (Exception ex)
        {
            msg.ResultData = ex.Message;
            success = false;
        }
        msg.Result = (short)(success ? 1 : 0);
        msg.DealWith = msg.Result;
        return success;
    }

    /// <summary>Sends a stored message again as a new message whose Pid is the original's Id.</summary>
    public bool Resend(MessageCenter data)
    {
        var messages = new MessageCenterManager();
        var original = messages.GetMessage(data.Id);
        var resend = new MessageCenter
        {
            Pid = original.Id,
            TableName = original.TableName,
            Url = original.Url,
            Method = original.Method,
            Data = original.Data,
            Status = original.Status,
            CreateBy = original.CreateBy
        };
        var success = Send(resend);
        messages.save(resend);
        if (!success) return false;
        original.Result = 1;
        original.DealWith = 1;
        return messages.Update(original);
    }
}
