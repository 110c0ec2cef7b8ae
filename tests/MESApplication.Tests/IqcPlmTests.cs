/*
 * Covers the incoming-inspection and PLM endpoints. GetProcessNo starts an approval for an issue
 * result. UpdateZHBS and ReleaseCombination set and clear a shared ZHBS mark on inspection rows.
 * Other endpoints list and download drawings, and list and delete inspection images. Rows are
 * seeded and checked through Repository<T>, and the assertions expect it to see the same rows the
 * endpoints write. Files go into the fixture's PLM and image folders.
 */
using System.Web;
using MES.Service.Modes;
using MES.Service.Modes.QcIssueResult;
using MES.Service.service;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MESApplication.Tests;

[Collection("mes")]
public class IqcPlmTests(MesFixture mes)
{
    /// <summary>
    /// Single fails the test unless exactly one issue result has this release number. The Guid
    /// suffix makes the number unique to this run.
    /// </summary>
    private static MesQcIssueResult IssueResult(string releaseNo) =>
        new Repository<MesQcIssueResult>().GetList(r => r.ReleaseNo == releaseNo).Single();

    [Fact]
    public async Task GetProcessNo_starts_an_approval_and_Save_keeps_its_ProcessNo()
    {
        // The release number contains a space, and both it and the description are sent
        // URL-encoded. The row is later found by the plain text, so GetProcessNo is expected to
        // decode these fields before storing them.
        var releaseNo = "IQC " + Guid.NewGuid().ToString("N");
        var response = await mes.Post("api/QcIssueResult/GetProcessNo",
            new { ReleaseNo = HttpUtility.UrlEncode(releaseNo), ItemNo = "I-1", IssueDesc = HttpUtility.UrlEncode("划伤") });
        // InstanceId is read from the raw JSON body, not through the fixture's ResponseResult
        // helpers.
        var instanceId = (string)JObject.Parse(await response.Content.ReadAsStringAsync())["InstanceId"];
        Assert.False(string.IsNullOrEmpty(instanceId));
        Assert.Equal(instanceId, IssueResult(releaseNo).ProcessNo);

        // Save on the same ReleaseNo sets Result. It must keep the ProcessNo that GetProcessNo
        // stored, and its call must be logged under MES_QCISSUE_RESULT.
        Assert.True((bool)await mes.Data("api/QcIssueResult/Save", new { ReleaseNo = releaseNo, Result = "退货" }));
        var row = IssueResult(releaseNo);
        Assert.Equal((instanceId, "退货"), (row.ProcessNo, row.Result));
        Assert.Contains(await mes.Data("api/MessageCenter/GetList"),
            m => (string)m["tableName"] == "MES_QCISSUE_RESULT" && ((string)m["data"]).Contains(releaseNo));
    }

    [Fact]
    public async Task UpdateZHBS_marks_the_listed_inspections_alike_and_ReleaseCombination_clears_them()
    {
        var inspections = new Repository<MesQaItemsDetect01>();
        // Three fresh release numbers. The third is used only for the refused call, so its mark
        // can be checked as still null.
        var releaseNos = new[] { "Z1-", "Z2-", "Z3-" }.Select(n => n + Guid.NewGuid().ToString("N")).ToArray();
        foreach (var releaseNo in releaseNos) inspections.Insert(new MesQaItemsDetect01 { ReleaseNo = releaseNo });
        string Mark(string releaseNo) => inspections.GetList(r => r.ReleaseNo == releaseNo).Single().Zhbs;
        // Builds the request body: a ComboSingle list of items that each carry a RELEASE_NO.
        object Combo(params string[] nos) => new { ComboSingle = nos.Select(n => new { RELEASE_NO = n }) };

        // Combining the first two inspections must give both the same ZHBS value, beginning with
        // ZH.
        Assert.True((await mes.Post("api/ZuHeRequestOrder/UpdateZHBS", Combo(releaseNos[0], releaseNos[1]))).IsSuccessStatusCode);
        Assert.StartsWith("ZH", Mark(releaseNos[0]));
        Assert.Equal(Mark(releaseNos[0]), Mark(releaseNos[1]));

        // An empty list answers 400. A list holding one unknown number answers 500, and the known
        // third row stays unmarked, so nothing is marked when any number fails.
        Assert.Equal(400, (int)(await mes.Post("api/ZuHeRequestOrder/UpdateZHBS", Combo())).StatusCode);
        Assert.Equal(500, (int)(await mes.Post("api/ZuHeRequestOrder/UpdateZHBS", Combo(releaseNos[2], "UNKNOWN"))).StatusCode);
        Assert.Null(Mark(releaseNos[2]));

        // Releasing one inspection clears only its own mark. The other row combined with it keeps
        // the shared value.
        Assert.True((await mes.Post("api/ZuHeRequestOrder/ReleaseCombination", Combo(releaseNos[0]))).IsSuccessStatusCode);
        Assert.Null(Mark(releaseNos[0]));
        Assert.NotNull(Mark(releaseNos[1]));
    }

    [Fact]
    public async Task RetrieveDrawings_lists_the_items_drawings_and_OpenDrawings_downloads_one()
    {
        // The drawings belong to two items, so RetrieveDrawings for P-100 is expected to return
        // only the first file.
        File.WriteAllText(Path.Combine(mes.PlmFiles, "P-100_rev1.pdf"), "pdf bytes");
        File.WriteAllText(Path.Combine(mes.PlmFiles, "P-200_rev1.pdf"), "other");

        var drawings = (JArray)(await mes.Answer("api/PLM/RetrieveDrawings?ItemNo=P-100"))["data"];
        Assert.Equal("P-100_rev1.pdf", (string)Assert.Single(drawings)["FileId"]);

        // fName becomes the file name in Content-Disposition, and the body is the stored file. An
        // unknown fileId answers 500.
        var response = await mes.Post("api/PLM/OpenDrawings?fileId=P-100_rev1.pdf&fName=drawing.pdf");
        Assert.Equal("drawing.pdf", response.Content.Headers.ContentDisposition.FileName);
        Assert.Equal("pdf bytes", await response.Content.ReadAsStringAsync());
        Assert.Equal(500, (int)(await mes.Post("api/PLM/OpenDrawings?fileId=missing.pdf&fName=x.pdf")).StatusCode);
    }

    [Fact]
    public async Task Inspection_images_are_listed_as_Base64_and_deleted_only_inside_their_folder()
    {
        // Images live in one folder per release number under IqcImages. The text file checks that
        // files other than images are left out.
        var folder = Directory.CreateDirectory(Path.Combine(mes.IqcImages, "R-IMG")).FullName;
        var image = Path.Combine(folder, "a.png");
        File.WriteAllBytes(image, [1, 2, 3]);
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "not an image");

        var answer = JObject.Parse(await (await mes.Client.GetAsync("api/PLM/GetImageNames?releaseNo=R-IMG")).Content.ReadAsStringAsync());
        // The bytes 1, 2, 3 encode to "AQID" in Base64, and there is a single entry, so notes.txt
        // was skipped. A release number with no folder answers 404.
        Assert.Equal("AQID", (string)Assert.Single(answer["images"])["base64"]);
        Assert.Equal(404, (int)(await mes.Client.GetAsync("api/PLM/GetImageNames?releaseNo=R-NONE")).StatusCode);

        var outside = Path.Combine(mes.Folder, "outside.png");
        File.WriteAllBytes(outside, [1]);
        // The file sits outside the image root, so the delete must answer 400 and the file must
        // survive. An empty path is refused the same way.
        Assert.Equal(400, (int)(await mes.Post("api/PLM/DeleteImageFile?filePath=" + Uri.EscapeDataString(outside))).StatusCode);
        Assert.Equal(400, (int)(await mes.Post("api/PLM/DeleteImageFile?filePath=")).StatusCode);
        Assert.True(File.Exists(outside));

        // A file inside a release folder under the image root is actually removed.
        Assert.True((await mes.Post("api/PLM/DeleteImageFile?filePath=" + Uri.EscapeDataString(image))).IsSuccessStatusCode);
        Assert.False(File.Exists(image));
    }
}
