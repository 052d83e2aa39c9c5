/*
 * Holds a date, a Celsius temperature and a summary, with Fahrenheit computed as 32 plus Celsius
 * divided by 0.5556.
 */
namespace GalroZo.Server
{
    public class WeatherForecast
    {
        public DateOnly Date { get; set; }

        public int TemperatureC { get; set; }

        public int TemperatureF => 32 + (int)(TemperatureC / 0.5556);

        public string? Summary { get; set; }
    }
}
