/*
 * Serves PLM drawing lookups and downloads, and lists or deletes image files kept under the
 * configured IQC image directory. Drawing queries go through PLMManager, and downloads go through
 * WarehouseDownloadDoc, whose stream is passed straight to the response. The listing and delete
 * actions both turn their path into an absolute one and pass it through IsInImageDirectory before
 * touching the disk.
 */
using ConsoleApp1;
using MES.Service.service.PLM;
using MES.Service.util;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using System.IO;

namespace MESApplication.Controllers.PLM
{
    [Route("api/PLM")]
    [ApiController]
    public class PLMController : ControllerBase
    {
        private readonly PLMManager m = new PLMManager();

        private readonly WarehouseDownloadDoc wdd = new WarehouseDownloadDoc();

        /// <summary>
        /// Read once when the type is first used; every image path is checked against this root.
        /// </summary>
        private static readonly string ImageBaseDirectory = AppSettings.IqcImageDirectory;

        private static bool IsInImageDirectory(string fullPath)
        {
            // The root is made absolute and given a trailing separator so that only whole
            // directory names count as a prefix: with root D:\img, the path D:\img\R1\a.png starts
            // with D:\img\ but D:\img2\a.png does not.
            string baseFull = Path.GetFullPath(ImageBaseDirectory);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string candidate = Path.GetFullPath(fullPath);
            // The second test accepts the root itself, because D:\img plus a separator equals the
            // root. Both tests ignore case.
            return candidate.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase)
                || string.Equals(candidate + Path.DirectorySeparatorChar, baseFull, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// PLM_图纸查询
        /// </summary>
        /// <param name="ItemNo">产品编码</param>
        /// <returns></returns>
        [HttpPost("RetrieveDrawings")]
        public ResponseResult RetrieveDrawings(string ItemNo)
        {
            try
            {

                // Status 0 marks success; any exception is turned into an error response by
                // ResponseResult.ResponseError.
                var obj = m.RetrieveDrawings(ItemNo);

                return new ResponseResult { status = 0, message = "OK", data = obj };


            }
            catch (Exception ex)
            {
                return ResponseResult.ResponseError(ex);
            }

        }

        /// <summary>
        /// 获取图片文件名（包含Base64编码的图片内容）
        /// </summary>
        /// <param name="releaseNo">文件夹名</param>
        /// <returns>文件名和Base64编码的图片列表</returns>
        [HttpGet("GetImageNames")]
        public IActionResult GetImageNames(string releaseNo)
        {
            // If releaseNo is a rooted path, Path.Combine returns it unchanged, so the containment
            // check below is what decides whether the folder lies under the root.
            string folderPath = Path.GetFullPath(Path.Combine(ImageBaseDirectory, releaseNo));

            // 检查文件夹是否存在
            if (!IsInImageDirectory(folderPath) || !Directory.Exists(folderPath))
            {
                return NotFound($"文件夹 {folderPath} 不存在。请检查路径是否正确。");
            }

            // 支持的图片扩展名
            var imageExtensions = new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

            // 获取符合条件的图片文件名并转换为Base64
            var imageFiles = Directory.GetFiles(folderPath)
                .Where(file => imageExtensions.Any(ext => file.ToLower().EndsWith(ext)))
                .Select(file => new
                {
                    FileName = Path.GetFileName(file),
                    FilePath = file, // 添加文件路径
                    Base64 = ConvertFileToBase64(file)
                });

            // 返回结果
            return Ok(new
            {
                success = true,
                images = imageFiles
            });
        }

        private string ConvertFileToBase64(string filePath)
        {
            // 读取文件内容
            var fileBytes = System.IO.File.ReadAllBytes(filePath);
            // 将文件内容转换为Base64字符串
            return Convert.ToBase64String(fileBytes);
        }

        /// <summary>
        /// 删除指定图片文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        [HttpPost("DeleteImageFile")]
        public IActionResult DeleteImageFile([FromQuery] string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return BadRequest("文件路径不能为空");
            }

            // Relative paths resolve against the process working directory. The containment check
            // runs before the existence check, so a path outside the root gets 400, not 404.
            filePath = System.IO.Path.GetFullPath(filePath); // 使用GetFullPath来标准化路径

            if (!IsInImageDirectory(filePath))
            {
                return BadRequest("文件路径无效");
            }

            // 检查文件是否存在
            if (!System.IO.File.Exists(filePath))
            {
                return NotFound("文件不存在");
            }

            try
            {
                // 删除文件
                System.IO.File.Delete(filePath);
                return Ok("文件删除成功");
            }
            catch (Exception ex)
            {
                return StatusCode(500, $"删除文件时发生错误: {ex.Message}");
            }
        }

        [HttpPost("OpenDrawings")]
        public IActionResult OpenDrawings(string fileId, string fName)
        {
            try
            {

                // FileStreamResult writes the stream to the response and then disposes it; fName
                // becomes the download file name.
                var stream = wdd.SendRequest("Download", fileId);
                // 设置返回的文件名和类型   MIME 类型"application/octet-stream"

                return new FileStreamResult(stream, "application/octet-stream")
                {
                    FileDownloadName = fName
                };



            }
            catch (Exception ex)
            {
                // Errors keep the ResponseResult shape, with status 1, inside an HTTP 500.
                return StatusCode(500, new ResponseResult { status = 1, message = ex.Message, data = null });
            }

        }
    }
}
