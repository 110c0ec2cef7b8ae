/*
 * Exercises the endpoints the ERP posts documents to: sales orders, delivery notices, return
 * notices and production orders. Each test saves documents under random Ids and reads them back
 * through GetById or the detail GetList, filtering by id or pid. It then checks the newest
 * MessageCenter entry for the document's table. Every test in the "mes" collection shares one
 * database, so the tests never count all rows. They only look for their own.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace MESApplication.Tests;

/// <summary>The documents that the ERP posts: each is stored by its Id and the call is logged in MessageCenter.</summary>
[Collection("mes")]
public class ErpDocumentTests(MesFixture mes)
{
    /// <summary>
    /// Ids start at 100000 and are random, so tests sharing the database seldom hit each other's
    /// rows, though a clash is not ruled out.
    /// </summary>
    private static int NewId() => Random.Shared.Next(100000, int.MaxValue);

    /// <summary>
    /// Takes the last entry for the table in the order GetList returns them. If the table has no
    /// entry, Last throws and the test fails.
    /// </summary>
    private async Task<JToken> LastLog(string tableName) =>
        (await mes.Data("api/MessageCenter/GetList")).Last(m => (string)m["tableName"] == tableName);

    [Fact]
    public async Task SalesOrder_Save_upserts_by_the_ERP_Id_replaces_the_lines_and_is_logged()
    {
        var id = NewId();
        var lines = new[] { new { ItemNo = "A", Qty = 1 }, new { ItemNo = "B", Qty = 2 } };
        Assert.True((bool)await mes.Data("api/SalesOrder/Save", new { Id = id, BillNo = "SO-1", SalesOrderDetails = lines }));
        // The second save reuses the Id. The header must then be overwritten and the old lines
        // replaced rather than added to, so item C is the only line left under pid = id.
        Assert.True((bool)await mes.Data("api/SalesOrder/Save", new { Id = id, BillNo = "SO-2", SalesOrderDetails = new[] { new { ItemNo = "C", Qty = 3 } } }));

        Assert.Equal("SO-2", (string)(await mes.Data("api/SalesOrder/GetById?id=" + id))["billNo"]);
        var stored = (await mes.Data("api/SalesOrderDetail/GetList")).Where(d => (int?)d["pid"] == id);
        Assert.Equal("C", (string)Assert.Single(stored)["itemNo"]);

        // The entry for the second save is expected to have result 1 and dealWith 1. Its data must
        // hold the posted body, shown by "SO-2".
        var log = await LastLog("SALES_ORDER");
        Assert.Equal((1, 1), ((int)log["result"], (int)log["dealWith"]));
        Assert.Contains("SO-2", (string)log["data"]);
    }

    [Fact]
    public async Task SalesOrder_SaveList_saves_every_order()
    {
        var (first, second) = (NewId(), NewId());
        // Each order carries only an Id. Both ids must then appear in GetList.
        Assert.True((bool)await mes.Data("api/SalesOrder/SaveList", new[] { new { Id = first }, new { Id = second } }));
        var ids = (await mes.Data("api/SalesOrder/GetList")).Select(o => (int)o["id"]);
        Assert.Contains(first, ids);
        Assert.Contains(second, ids);
    }

    [Fact]
    public async Task SalesDeliveryNotice_Save_and_SaveList_store_the_notice_with_its_lines()
    {
        var (id, listed) = (NewId(), NewId());
        var lines = new[] { new { ItemNo = "A", Qty = 4 } };
        // Save takes one notice and SaveList an array. Both must store the lines, which are found
        // by pid afterwards.
        Assert.True((bool)await mes.Data("api/SalesDeliveryNotice/Save", new { Id = id, BillNo = "DN-1", SalesDeliveryNoticeDetails = lines }));
        Assert.True((bool)await mes.Data("api/SalesDeliveryNotice/SaveList", new[] { new { Id = listed, BillNo = "DN-2", SalesDeliveryNoticeDetails = lines } }));

        Assert.Equal("DN-2", (string)(await mes.Data("api/SalesDeliveryNotice/GetById?id=" + listed))["billNo"]);
        var stored = await mes.Data("api/SalesDeliveryNoticeDetail/GetList");
        Assert.Contains(stored, d => (int?)d["pid"] == id);
        Assert.Contains(stored, d => (int?)d["pid"] == listed);
        Assert.Contains("DN-2", (string)(await LastLog("SALES_DELIVERY_NOTICE"))["data"]);
    }

    [Fact]
    public async Task SalesReturnNotice_Save_and_SaveList_upsert_by_Id()
    {
        var id = NewId();
        Assert.True((bool)await mes.Data("api/SalesReturnNotice/Save", new { Id = id, BillNo = "RN-1", Qty = 1 }));
        // SaveList posts the same Id with Qty 5. Reading back 5 shows that SaveList also updates
        // the existing row rather than adding a second one.
        Assert.True((bool)await mes.Data("api/SalesReturnNotice/SaveList", new[] { new { Id = id, BillNo = "RN-1", Qty = 5 } }));

        Assert.Equal(5m, (decimal)(await mes.Data("api/SalesReturnNotice/GetById?id=" + id))["qty"]);
        Assert.Equal(1, (int)(await LastLog("SALES_RETURN_NOTICE"))["result"]);
    }

    [Fact]
    public async Task ProductionOrder_Save_and_SaveList_are_listed()
    {
        var (id, listed) = (NewId(), NewId());
        Assert.True((bool)await mes.Data("api/ProductionOrder/Save", new { Id = id, TaskNo = "MO-" + id, TaskQty = 10 }));
        Assert.True((bool)await mes.Data("api/ProductionOrder/SaveList", new[] { new { Id = listed, TaskNo = "MO-" + listed } }));

        var orders = await mes.Data("api/ProductionOrder/GetList");
        Assert.Contains(orders, o => (int)o["id"] == id && (string)o["taskNo"] == "MO-" + id);
        Assert.Contains(orders, o => (int)o["id"] == listed);
        Assert.Equal(1, (int)(await LastLog("MES_PRODUCTION_ORDER"))["result"]);
    }

    [Fact]
    public async Task ProductionOrder_GetFileUrl_answers_the_text_behind_the_URL()
    {
        // The file goes to the folder handed to the outside host as PlmFiles. The test expects
        // GetFileUrl to answer this file's text when given its download URL.
        File.WriteAllText(Path.Combine(mes.PlmFiles, "MO-drawing.txt"), "drawing text");
        var url = Uri.EscapeDataString(mes.OutsideUrl + "plm/Download?id=MO-drawing.txt");
        var response = await mes.Post("api/ProductionOrder/GetFileUrl?imageUrl=" + url);
        Assert.Equal("drawing text", await response.Content.ReadAsStringAsync());

        // A URL on a port where nothing listens must make GetFileUrl answer 500 rather than an
        // empty success.
        response = await mes.Post("api/ProductionOrder/GetFileUrl?imageUrl=" + Uri.EscapeDataString(MesFixture.NothingListens));
        Assert.Equal(500, (int)response.StatusCode);
    }
}
