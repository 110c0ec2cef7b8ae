using MES.Service.Modes;
using MES.Service.util;

namespace MES.Service.service;

/// <summary>The log of every ERP call and every push to the ERP.</summary>
public class MessageCenterManager : Repository<MessageCenter>
{
    public bool save(MessageCenter message)
    {
        message.CreateDate = DateTime.Now;
        return Insert(message);
    }

    /// <summary>The stored message, with new data, waits to be dealt with again.</summary>
    public bool ResetUpdate(MessageCenter data)
    {
        var message = GetMessage(data.Id);
        message.Data = data.Data;
        message.Result = 0;
        message.DealWith = 0;
        message.ResultData = null;
        return Update(message);
    }

    /// <summary>The stored message is dealt with, as an error.</summary>
    public bool SetError(MessageCenter data)
    {
        var message = GetMessage(data.Id);
        message.Result = 0;
        message.DealWith = 1;
        message.ResultData = data.ResultData;
        return Update(message);
    }

    public List<MessageCenter> GetPushFailedPage(MessageCenter query) =>
        GetList(m => m.Result == 0 && (string.IsNullOrEmpty(query.TableName) || m.TableName == query.TableName))
            .OrderByDescending(m => m.Id).ToPage(query.PageIndex, query.Limit);

    public MessageCenter GetMessage(decimal id) => GetById(id) ?? throw new Exception("消息不存在: " + id);
}
