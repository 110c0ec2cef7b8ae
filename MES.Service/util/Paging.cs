namespace MES.Service.util;

public static class Paging
{
    /// <summary>Page <paramref name="pageIndex"/> (from 1) of <paramref name="limit"/> rows.</summary>
    public static List<T> ToPage<T>(this IEnumerable<T> rows, int pageIndex, int limit) =>
        rows.Skip((pageIndex - 1) * limit).Take(limit).ToList();
}
