/*
 * Carries an issue slip through to the ERP. SaveCombination stores it with Status 0, NFlag 0 and
 * lines at ScanQty 0. ScanCode books whole stock barcodes onto those lines while the slip is
 * unaudited. Audit sets Status 1, which DeApprove undoes until a push, and SaveMessageCenter sends
 * the slip and sets NFlag 1 on success. Production orders are listed, approved once and pushed by
 * TaskNo. Each write is a separate database call, so a throw midway keeps the earlier writes.
 */
using MES.Service.Dto.service;
using MES.Service.Modes;
using MES.Service.Modes.ProductionOrder;
using MES.Service.util;
using Newtonsoft.Json;

namespace MES.Service.service.Warehouse;

/// <summary>The warehouse's issue slips, their scanning and approval, and the production picking.</summary>
public class MesInvItemOutsManager : Repository<MesInvItemOuts>
{
    /// <summary>
    /// Each repository builds its own client from AppSettings.DataBaseConn when the manager is
    /// created, so the settings must be filled by then.
    /// </summary>
    private readonly Repository<MesInvItemOutItems> items = new Repository<MesInvItemOutItems>();
    private readonly Repository<MesInvItemOutCDetails> scans = new Repository<MesInvItemOutCDetails>();
    private readonly Repository<MesInvItemStocks> stocks = new Repository<MesInvItemStocks>();
    private readonly ProductionOrderManager productionOrders = new ProductionOrderManager();

    /// <summary>"CK" + today + a 4-digit sequence one past today's highest stored number; reserves nothing.</summary>
    public string GetItemOutNo()
    {
        var prefix = "CK" + DateTime.Now.ToString("yyyyMMdd");
        var max = GetList(o => o.ItemOutNo != null && o.ItemOutNo.StartsWith(prefix)).Max(o => o.ItemOutNo);
        // The string maximum equals the numeric maximum while every tail has four digits. With
        // today's highest ending 0007 the answer ends 0008, and with none stored today it ends
        // 0001.
        return prefix + ((max == null ? 0 : int.Parse(max.Substring(prefix.Length))) + 1).ToString("D4");
    }

    public string GetMaxItemOutNo() => GetList().Max(o => o.ItemOutNo);

    /// <summary>Stores a new slip with its lines; answers the slip's Id.</summary>
    public int SaveCombination(OutItemDto dto)
    {
        if (dto.Items == null || dto.Items.Count == 0) throw new Exception("出库明细不能为空");
        var itemOut = dto.ItemOut;
        // A number the caller supplies is kept; only an empty one is generated.
        if (string.IsNullOrEmpty(itemOut.ItemOutNo)) itemOut.ItemOutNo = GetItemOutNo();
        itemOut.Status = 0;
        itemOut.NFlag = 0;
        // The database's new Id is needed before the lines are written, because they point to it
        // through ItemOutId.
        var id = InsertReturnIdentity(itemOut);
        foreach (var item in dto.Items)
        {
            item.ItemOutId = id;
            item.ScanQty = 0;
            items.Insert(item);
        }
        return id;
    }

    /// <summary>
    /// ItemOutNo matches as a substring and a null Status matches all. Rows come newest first, so
    /// PageIndex 2 with Limit 10 gives the 11th to 20th newest.
    /// </summary>
    public List<MesInvItemOuts> GetPage(WarehouseQuery query) =>
        GetList(o => (string.IsNullOrEmpty(query.ItemOutNo) || (o.ItemOutNo ?? "").Contains(query.ItemOutNo))
                     && (query.Status == null || o.Status == query.Status))
            .OrderByDescending(o => o.Id).ToPage(query.PageIndex, query.Limit);

    public List<MesInvItemOutItems> GetItems(WarehouseQuery query) => items.GetList(i => i.ItemOutId == query.Id);

    /// <summary>The slip's lines summed per item.</summary>
    public List<MesInvItemOutItems> GetSumItem(WarehouseQuery query) =>
        GetItems(query).GroupBy(i => i.ItemNo).Select(g => new MesInvItemOutItems
        {
            ItemOutId = query.Id,
            ItemNo = g.Key,
            Quantity = g.Sum(i => i.Quantity),
            ScanQty = g.Sum(i => i.ScanQty)
        }).ToList();

    /// <summary>The stock of the items on the slip.</summary>
    public List<MesInvItemStocks> SelectMaterials(WarehouseQuery query)
    {
        var itemNos = GetItems(query).Select(i => i.ItemNo).ToList();
        // Only barcodes with quantity left are offered; ScanCode zeroes a barcode's quantity when
        // it books it.
        return stocks.GetList(s => s.Quantity > 0 && itemNos.Contains(s.ItemNo));
    }

    /// <summary>Books one barcode from stock on the slip's line of its item; answers that line.</summary>
    public MesInvItemOutItems ScanCode(WarehouseQuery query)
    {
        var itemOut = GetUnauditedItemOut(query.Id);
        // A barcode whose quantity is zero has already been booked, so scanning it a second time
        // fails here.
        var stock = stocks.GetList(s => s.ItemBarcode == query.Barcode && s.Quantity > 0).FirstOrDefault()
                    ?? throw new Exception("条码不存在或已出库: " + query.Barcode);
        var lines = GetItems(query).Where(i => i.ItemNo == stock.ItemNo).ToList();
        if (lines.Count == 0) throw new Exception("出库单上没有该物料: " + stock.ItemNo);
        // A barcode is never split: the first line of its item that can take all of it wins. With
        // lines at 8 of 10 and 0 of 20, a barcode of 5 goes to the second line.
        var line = lines.FirstOrDefault(i => (i.ScanQty ?? 0) + stock.Quantity <= i.Quantity)
                   ?? throw new Exception("超出出库数量: " + stock.ItemNo);
        scans.Insert(new MesInvItemOutCDetails
        {
            ItemOutId = itemOut.Id,
            ItemBarcode = stock.ItemBarcode,
            ItemNo = stock.ItemNo,
            Quantity = stock.Quantity
        });
        line.ScanQty = (line.ScanQty ?? 0) + stock.Quantity;
        items.Update(line);
        stock.Quantity = 0;
        stocks.Update(stock);
        return line;
    }

    public List<MesInvItemOutCDetails> GetScanBarcode(WarehouseQuery query) => scans.GetList(s => s.ItemOutId == query.Id);

    public bool Audit(WarehouseQuery query)
    {
        // Only an unaudited slip can be audited, and only its status is checked; scanned
        // quantities are not compared with the lines.
        var itemOut = GetUnauditedItemOut(query.Id);
        itemOut.Status = 1;
        return Update(itemOut);
    }

    /// <summary>A reversal may go ahead while the slip is audited and not pushed to the ERP.</summary>
    public bool DeApproveBefore(WarehouseQuery query) => CanDeApprove(GetItemOut(query.Id));

    public bool DeApprove(WarehouseQuery query)
    {
        var itemOut = GetItemOut(query.Id);
        // This is the rule DeApproveBefore answers, checked again here so that a reversal cannot
        // skip it.
        if (!CanDeApprove(itemOut)) throw new Exception("出库单未审核或已推送ERP，不能反审核: " + itemOut.ItemOutNo);
        itemOut.Status = 0;
        return Update(itemOut);
    }

    public bool SetNFlag(WarehouseQuery query)
    {
        var itemOut = GetItemOut(query.Id);
        itemOut.NFlag = query.NFlag;
        return Update(itemOut);
    }

    /// <summary>Pushes the slip with its lines to the ERP; a pushed slip gets NFlag 1.</summary>
    public bool SaveMessageCenter(WarehouseQuery query)
    {
        var itemOut = GetItemOut(query.Id);
        // The ERP gets the stored lines as they are, not the per-item sums from GetSumItem.
        var data = new OutItemDto { ItemOut = itemOut, Items = GetItems(query) };
        if (!Push("MES_INV_ITEM_OUTS", "ItemOut", query.UserName, data)) return false;
        // Once NFlag is 1, DeApprove refuses the slip.
        itemOut.NFlag = 1;
        return Update(itemOut);
    }

    /// <summary>
    /// An empty TaskNo lists every production order; otherwise TaskNo matches as a substring.
    /// </summary>
    public List<MesProductionOrder> GetProductionPick(WarehouseQuery query) =>
        productionOrders.GetList(o => string.IsNullOrEmpty(query.TaskNo) || (o.TaskNo ?? "").Contains(query.TaskNo));

    public List<MesProductionOrder> GetProductionPickPage(WarehouseQuery query) =>
        GetProductionPick(query).OrderByDescending(o => o.Id).ToPage(query.PageIndex, query.Limit);

    /// <summary>Approves the picking of the production order with TaskNo.</summary>
    public bool AuditProduction(WarehouseQuery query)
    {
        var order = GetProductionOrder(query.TaskNo);
        // Any Status other than 1 may be approved; approving twice throws.
        if (order.Status == 1) throw new Exception("生产订单已审核: " + order.TaskNo);
        order.Status = 1;
        return productionOrders.Update(order);
    }

    /// <summary>
    /// Sends the order as stored, whatever its Status, and changes nothing on it.
    /// </summary>
    public bool SaveProductionMessageCenter(WarehouseQuery query) =>
        Push("MES_PRODUCTION_ORDER", "ProductionPick", query.UserName, GetProductionOrder(query.TaskNo));

    private MesInvItemOuts GetItemOut(int? id) => GetById(id) ?? throw new Exception("出库单不存在: " + id);

    private MesInvItemOuts GetUnauditedItemOut(int? id)
    {
        var itemOut = GetItemOut(id);
        return itemOut.Status == 1 ? throw new Exception("出库单已审核: " + itemOut.ItemOutNo) : itemOut;
    }

    /// <summary>
    /// Status must be exactly 1; an NFlag of null or 0 both count as not pushed.
    /// </summary>
    private static bool CanDeApprove(MesInvItemOuts itemOut) => itemOut.Status == 1 && itemOut.NFlag != 1;

    private MesProductionOrder GetProductionOrder(string taskNo) =>
        productionOrders.GetList(o => o.TaskNo == taskNo).FirstOrDefault() ?? throw new Exception("生产订单不存在: " + taskNo);

    /// <summary>Sends <paramref name="data"/> to the ERP's <paramref name="action"/> as a stored MessageCenter message.</summary>
    private static bool Push(string tableName, string action, string userName, object data)
    {
        var message = new MessageCenter
        {
            TableName = tableName,
            Url = AppSettings.ErpUrl + action,
            Method = "POST",
            Status = 1,
            CreateBy = userName,
            Data = JsonConvert.SerializeObject(data)
        };
        // Send fills Result, DealWith and ResultData, so saving afterwards stores the outcome. A
        // failed push stays with Result 0 for GetPushFailedPage to list.
        var success = new GetErpParametersServer().Send(message);
        new MessageCenterManager().save(message);
        return success;
    }
}
