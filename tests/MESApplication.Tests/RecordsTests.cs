/*
 * Runs one create, update, read and delete round trip against several record controllers, each
 * checked through one text field. It also checks Womdaa's TestUpdate on a decimal field.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace MESApplication.Tests;

[Collection("mes")]
public class RecordsTests(MesFixture mes)
{
    /// <summary>Insert, InsertReturnIdentity, Update, GetById, DeleteByIds and GetList of each record controller.</summary>
    [Theory]
    [InlineData("MessageCenter", "TableName")]
    [InlineData("Womdaa", "Daa001")]
    [InlineData("SalesOrder", "BillNo")]
    [InlineData("SalesOrderDetail", "ItemNo")]
    [InlineData("SalesDeliveryNotice", "BillNo")]
    [InlineData("SalesDeliveryNoticeDetail", "ItemNo")]
    [InlineData("SalesReturnNotice", "BillNo")]
    [InlineData("MesInvItemOuts", "ItemOutNo")]
    public async Task Records_are_kept(string controller, string field)
    {
        var api = $"api/{controller}/";
        // Answers use camelCase names. For example, "BillNo" is read back as "billNo" and "Daa001"
        // as "daa001".
        var json = char.ToLower(field[0]) + field[1..];
        var first = Guid.NewGuid().ToString("N");
        Assert.True((bool)await mes.Data(api + "Insert", new JObject { [field] = first }));
        var id = (int)await mes.Data(api + "InsertReturnIdentity", new JObject { [field] = "second" });
        Assert.True((bool)await mes.Data(api + "Update", new JObject { ["Id"] = id, [field] = "changed" }));

        // MessageCenter's GetById takes the id in the JSON body. The other controllers take it in
        // the query string.
        var row = controller == "MessageCenter"
            ? await mes.Data(api + "GetById", new { id })
            : await mes.Data(api + "GetById?id=" + id);
        Assert.Equal("changed", (string)row[json]);

        // Deleting the second row must leave the first one. Its Guid value lets it be found among
        // rows from other tests.
        Assert.True((bool)await mes.Data(api + "DeleteByIds", new[] { id }));
        var list = await mes.Data(api + "GetList");
        Assert.Contains(list, r => (string)r[json] == first);
        Assert.DoesNotContain(list, r => (int)r["id"] == id);
    }

    [Fact]
    public async Task Womdaa_TestUpdate_updates_like_Update()
    {
        var id = (int)await mes.Data("api/Womdaa/InsertReturnIdentity", new { Daa001 = "W1", Daa003 = 2 });
        // Daa003 goes from 2 to 7.5 and must read back as the decimal 7.5, not a rounded integer.
        Assert.True((bool)await mes.Data("api/Womdaa/TestUpdate", new { Id = id, Daa001 = "W1", Daa003 = 7.5 }));
        Assert.Equal(7.5m, (decimal)(await mes.Data("api/Womdaa/GetById?id=" + id))["daa003"]);
    }
}
