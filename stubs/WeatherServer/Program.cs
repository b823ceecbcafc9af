// 天气页面服务器的替身：原来的天气页面服务器已不可用，这个小程序代替它供测试和试用。
// Stand-in for the weather page's server. It listens on 127.0.0.1 at the port given on its command
// line and is reached as the HTTP proxy, so WeatherPusher's URL stays as it is. GET /search.php?city=…
// answers a page in the layout that WeatherPusher.FetchWeather cuts, from forecasts.json beside it.
using System.Text;
using System.Text.Json;

var forecasts = JsonSerializer.Deserialize<Dictionary<string, string[][]>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "forecasts.json")));

var app = WebApplication.Create();
app.MapGet("/search.php", (string city) =>
{
    var page = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body>");
    if (forecasts.TryGetValue(city, out var days))
    {
        //今天：白天、夜间的标签、温度、天气
        page.Append("<div class=\"tab_hd clearfix\">");
        page.Append($"<h5>{days[0][0]}</h5><ul><li><span class=\"fs_30 tpte\">{days[0][2]}</span></li><li>{days[0][1]}</li></ul>");
        page.Append($"<h5>{days[0][3]}</h5><ul><li><span class=\"fs_30 tpte\">{days[0][5]}</span></li><li>{days[0][4]}</li></ul>");
        page.Append("</div><ul class=\"m_right\"></ul>");
        //接下来四天，日期从今天往后数
        for (int i = 1; i <= 4; i++)
        {
            DateTime date = DateTime.Today.AddDays(i);
            page.Append($"<div class=\"mod_02\"><h4>{date.Month}月{date.Day}日</h4>");
            page.Append($"<h5>{days[i][0]}</h5><ul><li>{days[i][1]}</li><li class=\"tpte\">{days[i][2]}</li></ul>");
            page.Append($"<h5>{days[i][3]}</h5><ul><li>{days[i][4]}</li><li class=\"tpte\">{days[i][5]}</li></ul></div>");
        }
        page.Append("<ul class=\"list_01\"></ul>");
    }
    else
    {
        page.Append("<p>没有找到该城市的天气</p>");
    }
    return Results.Content(page.Append("</body></html>").ToString(), "text/html; charset=utf-8");
});
app.Run("http://127.0.0.1:" + args[0]);
