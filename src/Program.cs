/*
 * Builds the web host with Newtonsoft JSON controllers, copies the AppSettings configuration
 * section into the static AppSettings, sets up the listed tables, then serves.
 */
using MES.Service.Modes;
using MES.Service.Modes.BasicData;
using MES.Service.Modes.ProductionOrder;
using MES.Service.Modes.QcIssueResult;
using MES.Service.service;
using MES.Service.util;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers().AddNewtonsoftJson();
var app = builder.Build();

// Each property is read from the key "AppSettings:" plus its name; a missing key leaves it null.
foreach (var setting in typeof(AppSettings).GetProperties())
    setting.SetValue(null, app.Configuration["AppSettings:" + setting.Name]);

// This runs after the settings loop, because a Repository reads AppSettings.DataBaseConn when it
// is built.
new Repository<MessageCenter>().Context.CodeFirst.InitTables(typeof(MessageCenter), typeof(SalesOrder),
    typeof(SalesOrderDetail), typeof(SalesDeliveryNotice), typeof(SalesDeliveryNoticeDetail), typeof(SalesReturnNotice),
    typeof(MesProductionOrder), typeof(MesQcIssueResult), typeof(MesQaItemsDetect01), typeof(Womdaa),
    typeof(MesInvItemOuts), typeof(MesInvItemOutItems), typeof(MesInvItemOutCDetails), typeof(MesInvItemStocks));

app.MapControllers();
app.Run();
