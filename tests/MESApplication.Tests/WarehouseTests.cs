/*
 * Exercises the item-out slip endpoints. Numbers come from the current date plus a sequence, and a
 * slip is saved with its lines. GetPage filters and pages, and stock barcodes are scanned against
 * a slip's lines. Slips are audited and reversed, and slips and production orders are pushed to
 * the ERP. Stock rows are inserted and read through a Repository, while everything else goes over
 * HTTP. A slip's status goes from 0 to 1 on Audit, and nFlag goes from 0 to 1 on a successful
 * push. The tests check which calls each state allows.
 */
using MES.Service.Modes;
using MES.Service.service;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MESApplication.Tests;

[Collection("mes")]
public class WarehouseTests(MesFixture mes)
{
    /// <summary>
    /// Base path shared by every slip endpoint.
    /// </summary>
    private const string Api = "api/MesInvItemOuts/";
    /// <summary>
    /// Inserts and reads stock rows directly, without going through the API.
    /// </summary>
    private readonly Repository<MesInvItemStocks> stocks = new Repository<MesInvItemStocks>();

    /// <summary>A new slip (number given or not) with one line per quantity of item <paramref name="itemNo"/>.</summary>
    private async Task<int> NewSlip(string itemNo, string itemOutNo = null, params decimal[] quantities) =>
        (int)await mes.Data(Api + "SaveCombination", new
        {
            ItemOut = new { ItemOutNo = itemOutNo, TaskNo = "MO-1" },
            Items = quantities.Select(q => new { ItemNo = itemNo, Quantity = q })
        });

    /// <summary>
    /// A Guid suffix gives each test its own item, so slip lines and stock from other tests never
    /// match.
    /// </summary>
    private static string NewItem() => "IT-" + Guid.NewGuid().ToString("N");

    private Task<JToken> Slip(int id) => mes.Data(Api + "GetById?id=" + id);

    [Fact]
    public async Task Slip_numbers_follow_todays_highest()
    {
        // The expected form is CK, today's date as yyyyMMdd, then a four-digit sequence.
        var next = (string)await mes.Data(Api + "GetItemOutNo");
        Assert.Matches("^CK" + DateTime.Now.ToString("yyyyMMdd") + @"\d{4}$", next);
        // A slip saved without a number must take exactly the number GetItemOutNo predicted.
        var id = await NewSlip(NewItem(), null, 1);

        Assert.Equal(next, (string)(await Slip(id))["itemOutNo"]);
        Assert.Equal(next, (string)await mes.Data(Api + "GetMaxItemOutNo"));
        // After that save the next number rises by one. A suffix of 0007 becomes 0008, padded to
        // four digits by D4. This holds only if no other slip was saved in between.
        Assert.Equal(next[..^4] + (int.Parse(next[^4..]) + 1).ToString("D4"), (string)await mes.Data(Api + "GetItemOutNo"));
    }

    [Fact]
    public async Task SaveCombination_stores_a_slip_with_its_lines_and_refuses_one_without()
    {
        var item = NewItem();
        // Two lines for the same item, with quantities 3 and 2.
        var id = await NewSlip(item, null, 3, 2);
        var slip = await Slip(id);
        // A new slip starts unapproved (status 0) and unpushed (nFlag 0).
        Assert.Equal((0, 0), ((int)slip["status"], (int)slip["nFlag"]));

        var lines = await mes.Data(Api + "GetItems", new { Id = id });
        Assert.Equal(2, lines.Count());
        // GetSumItem folds the two lines of one item into a single row: 3 + 2 = 5, with nothing
        // scanned yet.
        var sum = Assert.Single(await mes.Data(Api + "GetSumItem", new { Id = id }));
        Assert.Equal((item, 5m, 0m), ((string)sum["itemNo"], (decimal)sum["quantity"], (decimal)sum["scanQty"]));

        // A slip with no lines is refused.
        await mes.Refused(Api + "SaveCombination", new { ItemOut = new { }, Items = Array.Empty<object>() });
    }

    [Fact]
    public async Task GetPage_filters_by_number_and_status_newest_first()
    {
        var tag = Guid.NewGuid().ToString("N");
        // Both numbers contain the tag, so filtering by the tag alone expects a match on part of
        // the number.
        var older = await NewSlip(NewItem(), "CK-" + tag + "-1", 1);
        var newer = await NewSlip(NewItem(), "CK-" + tag + "-2", 1);
        // Only the newer slip is audited, so the status filter can tell the two apart.
        await mes.Data(Api + "Audit", new { Id = newer });

        var page = await mes.Data(Api + "GetPage", new { ItemOutNo = tag, PageIndex = 1, Limit = 10 });
        // Newest first. Status 0 leaves only the older slip, and page 2 with Limit 1 also lands on
        // the older one.
        Assert.Equal(new[] { newer, older }, page.Select(s => (int)s["id"]));
        page = await mes.Data(Api + "GetPage", new { ItemOutNo = tag, Status = 0, PageIndex = 1, Limit = 10 });
        Assert.Equal(older, (int)Assert.Single(page)["id"]);
        page = await mes.Data(Api + "GetPage", new { ItemOutNo = tag, PageIndex = 2, Limit = 1 });
        Assert.Equal(older, (int)Assert.Single(page)["id"]);
    }

    [Fact]
    public async Task Scanning_books_stock_on_the_slip_and_refuses_what_does_not_fit()
    {
        var (item, other) = (NewItem(), NewItem());
        // The slip needs 5 of the item.
        var id = await NewSlip(item, null, 5);
        // S1 and S2 each hold 3 of the item, S3 holds a different item and S4 holds none.
        foreach (var (barcode, itemNo, quantity) in new[] { ("S1", item, 3m), ("S2", item, 3m), ("S3", other, 1m), ("S4", item, 0m) })
            stocks.Insert(new MesInvItemStocks { ItemBarcode = barcode + item, ItemNo = itemNo, Quantity = quantity });

        var materials = await mes.Data(Api + "SelectMaterials", new { Id = id });
        // SelectMaterials is expected to offer only this item's barcodes that still have stock, in
        // the order S1 then S2.
        Assert.Equal(new[] { "S1" + item, "S2" + item }, materials.Select(s => (string)s["itemBarcode"]));

        // Scanning S1 books its whole 3 onto the line and leaves the barcode at 0 in stock.
        var line = await mes.Data(Api + "ScanCode", new { Id = id, Barcode = "S1" + item });
        Assert.Equal(3m, (decimal)line["scanQty"]);
        Assert.Equal(0m, stocks.GetList(s => s.ItemBarcode == "S1" + item).Single().Quantity);

        // Each of these must be refused. S1 is now empty, and S2 would bring 3 + 3 = 6 past the 5
        // needed. S3 is another item, S4 has no stock and NONE does not exist.
        foreach (var refused in new[] { "S1", "S2", "S3", "S4", "NONE" })
            await mes.Refused(Api + "ScanCode", new { Id = id, Barcode = refused + item });
        // The refused scans must change neither S2's stock nor the line's scanned quantity.
        Assert.Equal(3m, stocks.GetList(s => s.ItemBarcode == "S2" + item).Single().Quantity);
        Assert.Equal(3m, (decimal)Assert.Single(await mes.Data(Api + "GetItems", new { Id = id }))["scanQty"]);

        var scanned = Assert.Single(await mes.Data(Api + "GetScanBarcode", new { Id = id }));
        Assert.Equal(("S1" + item, 3m), ((string)scanned["itemBarcode"], (decimal)scanned["quantity"]));

        // Once the slip is audited, even a scan that fits (3 + 1 = 4 of 5) is refused.
        await mes.Data(Api + "Audit", new { Id = id });
        stocks.Insert(new MesInvItemStocks { ItemBarcode = "S5" + item, ItemNo = item, Quantity = 1 });
        await mes.Refused(Api + "ScanCode", new { Id = id, Barcode = "S5" + item });
    }

    [Fact]
    public async Task Approval_is_reversed_only_until_the_slip_is_pushed()
    {
        var id = await NewSlip(NewItem(), null, 1);
        // An unapproved slip has nothing to reverse: DeApproveBefore answers false and DeApprove
        // is refused.
        Assert.False((bool)await mes.Data(Api + "DeApproveBefore", new { Id = id }));
        await mes.Refused(Api + "DeApprove", new { Id = id });

        // A second Audit of an approved slip is refused. Reversing it then returns status to 0.
        Assert.True((bool)await mes.Data(Api + "Audit", new { Id = id }));
        await mes.Refused(Api + "Audit", new { Id = id });
        Assert.True((bool)await mes.Data(Api + "DeApproveBefore", new { Id = id }));
        Assert.True((bool)await mes.Data(Api + "DeApprove", new { Id = id }));
        Assert.Equal(0, (int)(await Slip(id))["status"]);

        await mes.Data(Api + "Audit", new { Id = id });
        // A successful push sets nFlag to 1, after which approval can no longer be reversed.
        Assert.True((bool)await mes.Data(Api + "SaveMessageCenter", new { Id = id, UserName = "keeper" }));
        Assert.Equal(1, (int)(await Slip(id))["nFlag"]);
        Assert.False((bool)await mes.Data(Api + "DeApproveBefore", new { Id = id }));
        await mes.Refused(Api + "DeApprove", new { Id = id });

        // Setting nFlag back to 0 by hand makes reversal possible again.
        Assert.True((bool)await mes.Data(Api + "SetNFlag", new { Id = id, NFlag = 0 }));
        Assert.Equal(0, (int)(await Slip(id))["nFlag"]);
        Assert.True((bool)await mes.Data(Api + "DeApproveBefore", new { Id = id }));
    }

    [Fact]
    public async Task SaveMessageCenter_logs_the_push_and_a_failed_one_shows_as_push_failed()
    {
        var id = await NewSlip(NewItem(), null, 2);
        // The push is logged with result 1 and createBy set to the user. Its data is JSON whose
        // ItemOut.Id is the slip.
        Assert.True((bool)await mes.Data(Api + "SaveMessageCenter", new { Id = id, UserName = "keeper" }));
        // Taken as the newest entry, in the order GetList returns them.
        var sent = (await mes.Data("api/MessageCenter/GetList")).Last();
        Assert.Equal(("MES_INV_ITEM_OUTS", 1, "keeper"), ((string)sent["tableName"], (int)sent["result"], (string)sent["createBy"]));
        Assert.Equal(id, (int)JObject.Parse((string)sent["data"])["ItemOut"]["Id"]);

        var failed = await NewSlip(NewItem(), null, 2);
        // With the ERP unreachable, the push answers false and nFlag stays 0. The logged attempt
        // must be the newest failed message for MES_INV_ITEM_OUTS.
        await mes.WithErpDown(async () =>
            Assert.False((bool)await mes.Data(Api + "SaveMessageCenter", new { Id = failed, UserName = "keeper" })));
        Assert.Equal(0, (int)(await Slip(failed))["nFlag"]);
        var pushFailed = await mes.Data("api/MessageCenter/getPushFailed", new { TableName = "MES_INV_ITEM_OUTS", PageIndex = 1, Limit = 1 });
        Assert.Equal(failed, (int)JObject.Parse((string)Assert.Single(pushFailed)["data"])["ItemOut"]["Id"]);
    }

    [Fact]
    public async Task Production_orders_are_listed_approved_for_picking_and_pushed()
    {
        var taskNo = "PICK-" + Guid.NewGuid().ToString("N");
        // Two production orders share a task-number prefix. GetProductionPick on the prefix is
        // expected to find both.
        await mes.Data("api/ProductionOrder/SaveList", new[]
        {
            new { Id = Random.Shared.Next(100000, int.MaxValue), TaskNo = taskNo + "-1" },
            new { Id = Random.Shared.Next(100000, int.MaxValue), TaskNo = taskNo + "-2" }
        });

        Assert.Equal(2, (await mes.Data(Api + "GetProductionPick", new { TaskNo = taskNo })).Count());
        // Page 2 with Limit 1 holds exactly one order.
        var page = await mes.Data(Api + "GetProductionPickPage", new { TaskNo = taskNo, PageIndex = 2, Limit = 1 });
        Assert.Single(page);

        // AuditProduction approves an order once, setting status 1. Auditing it again, or auditing
        // an unknown task number, is refused.
        Assert.True((bool)await mes.Data(Api + "AuditProduction", new { TaskNo = taskNo + "-1" }));
        await mes.Refused(Api + "AuditProduction", new { TaskNo = taskNo + "-1" });
        await mes.Refused(Api + "AuditProduction", new { TaskNo = "NO-SUCH-ORDER" });
        Assert.Equal(1, (int)(await mes.Data(Api + "GetProductionPick", new { TaskNo = taskNo + "-1" }))[0]["status"]);

        // The production push is logged under MES_PRODUCTION_ORDER with result 1, and its data
        // names the task number.
        Assert.True((bool)await mes.Data(Api + "SaveProductionMessageCenter", new { TaskNo = taskNo + "-1", UserName = "planner" }));
        var sent = (await mes.Data("api/MessageCenter/GetList")).Last();
        Assert.Equal(("MES_PRODUCTION_ORDER", 1), ((string)sent["tableName"], (int)sent["result"]));
        Assert.Contains(taskNo + "-1", (string)sent["data"]);
    }
}
