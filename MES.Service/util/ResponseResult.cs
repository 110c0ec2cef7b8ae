namespace MES.Service.util;

/// <summary>What every action answers: status 0 with data, or status 1 with the error's message.</summary>
public class ResponseResult
{
    public int status { get; set; }
    public string message { get; set; }
    public object data { get; set; }

    public static ResponseResult ResponseError(Exception ex) => new ResponseResult { status = 1, message = ex.Message };
}
