/*
 * Tests the MessageCenter log. It covers resending a stored call, paging the failed messages, and
 * closing or reopening a message by hand. Each message is created through InsertReturnIdentity
 * with a chosen URL, so a resend either reaches the outside host or fails.
 */
using Xunit;

namespace MESApplication.Tests;

[Collection("mes")]
public class MessageCenterTests(MesFixture mes)
{
    /// <summary>
    /// Creates a message that posts {"n":1} to url and returns its new id. Result defaults to 0,
    /// the value the failed-message list looks for.
    /// </summary>
    private async Task<int> Message(string tableName, string url, int result = 0) =>
        (int)await mes.Data("api/MessageCenter/InsertReturnIdentity",
            new { TableName = tableName, Url = url, Method = "POST", Data = "{\"n\":1}", Result = result });

    [Fact]
    public async Task Resend_stores_the_attempt_under_the_original_and_settles_it_on_success()
    {
        // Resending to the outside host's erp path must succeed. GetByPid then returns the new
        // attempt first, with pid = sent and the same data, and the original second. The original
        // is now marked with result 1 and dealWith 1.
        var sent = await Message("RESEND", mes.OutsideUrl + "erp/Any");
        Assert.True((bool)await mes.Data("api/MessageCenter/Resend", new { Id = sent }));

        var family = await mes.Data("api/MessageCenter/GetByPid", new { pid = sent });
        Assert.Equal(2, family.Count());
        var (resend, original) = (family[0], family[1]);
        Assert.Equal(sent, (int)original["id"]);
        Assert.Equal(sent, (int)resend["pid"]);
        Assert.Equal("{\"n\":1}", (string)resend["data"]);
        Assert.Equal(1, (int)original["result"]);
        Assert.Equal(1, (int)original["dealWith"]);

        // Resending to an unanswered port returns false. The attempt keeps result 0 with error
        // text in resultData, and the original also stays at result 0.
        var unanswered = await Message("RESEND", MesFixture.NothingListens);
        Assert.False((bool)await mes.Data("api/MessageCenter/Resend", new { Id = unanswered }));
        family = await mes.Data("api/MessageCenter/GetByPid", new { pid = unanswered });
        Assert.Equal(0, (int)family[0]["result"]);
        Assert.False(string.IsNullOrEmpty((string)family[0]["resultData"]));
        Assert.Equal(0, (int)family[1]["result"]);

        // An unknown id is refused with a message that names it.
        Assert.Contains("99999", await mes.Refused("api/MessageCenter/Resend", new { Id = 99999 }));
    }

    [Fact]
    public async Task GetPushFailed_pages_the_failed_messages_of_the_table_newest_first()
    {
        // A random table name keeps the rows from other tests out of the filtered pages.
        var table = Guid.NewGuid().ToString("N");
        var older = await Message(table, "u");
        await Message(table, "u", result: 1);
        var newer = await Message(table, "u");
        await Message("OTHER", "u");

        // With Limit 1, page 1 must hold the newer failed message and page 2 the older one. The
        // result-1 message and the OTHER table do not count.
        var page1 = await mes.Data("api/MessageCenter/getPushFailed", new { TableName = table, PageIndex = 1, Limit = 1 });
        var page2 = await mes.Data("api/MessageCenter/getPushFailed", new { TableName = table, PageIndex = 2, Limit = 1 });
        Assert.Equal(newer, (int)Assert.Single(page1)["id"]);
        Assert.Equal(older, (int)Assert.Single(page2)["id"]);

        // Without TableName, failed messages of every table are listed, and each has result 0.
        var all = await mes.Data("api/MessageCenter/getPushFailed", new { PageIndex = 1, Limit = 1000 });
        Assert.Contains(all, m => (string)m["tableName"] == "OTHER");
        Assert.All(all, m => Assert.Equal(0, (int)m["result"]));
    }

    [Fact]
    public async Task ResetUpdate_reopens_a_message_and_SetError_closes_it_as_an_error()
    {
        var id = await Message("RESET", "u", result: 1);
        // SetError gives result 0, dealWith 1 and the given text. ResetUpdate then sets both back
        // to 0, clears resultData and replaces data.
        Assert.True((bool)await mes.Data("api/MessageCenter/SetError", new { Id = id, ResultData = "bad data" }));
        var message = await mes.Data("api/MessageCenter/GetById", new { id });
        Assert.Equal((0, 1, "bad data"), ((int)message["result"], (int)message["dealWith"], (string)message["resultData"]));

        Assert.True((bool)await mes.Data("api/MessageCenter/ResetUpdate", new { Id = id, Data = "{\"n\":2}" }));
        message = await mes.Data("api/MessageCenter/GetById", new { id });
        Assert.Equal((0, 0, null, "{\"n\":2}"),
            ((int)message["result"], (int)message["dealWith"], (string)message["resultData"], (string)message["data"]));

        await mes.Refused("api/MessageCenter/SetError", new { Id = 99999 });
    }
}
