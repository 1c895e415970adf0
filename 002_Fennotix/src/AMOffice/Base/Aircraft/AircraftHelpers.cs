using System.Drawing;
using System.Globalization;
using Fennotix.AMOffice.Base.OpTime;

namespace Fennotix.AMOffice.Base.Aircraft
{
    /// <summary>
    /// Temporary ids of positions not yet stored.
    /// </summary>
    public static class Randomizer
    {
        /// <summary>
        /// A random negative id. Positions with an id of zero or less are inserted on save, and
        /// negative parent ids are resolved to the stored ids then. The range lies below the small
        /// temporary ids (-1, -2, …) that copying and moving hand out.
        /// </summary>
        public static int GetRandomPositionId()
        {
            return -Random.Shared.Next(1000000, int.MaxValue);
        }
    }

    /// <summary>
    /// Hours and minutes; adding carries whole hours out of the minutes.
    /// </summary>
    public struct HourMinute
    {
        public HourMinute(int hr, int min)
        {
            Hr = hr;
            Min = min;
        }

        public int Hr { get; }

        public int Min { get; }

        public static HourMinute operator +(HourMinute a, HourMinute b)
        {
            int minutes = (a.Hr + b.Hr) * 60 + a.Min + b.Min;
            return new HourMinute(minutes / 60, minutes % 60);
        }
    }

    /// <summary>
    /// Colours of the aircraft views.
    /// </summary>
    public static class Colors
    {
        public static readonly Color WARNING_RED = Color.FromArgb(255, 128, 128);
    }

    /// <summary>
    /// Numbers per key (printouts per form type) that are stored as one text: "key:value;…".
    /// </summary>
    public class DictionarySerializable : Dictionary<int, int>
    {
        /// <summary>
        /// Replaces the content with the pairs of the text; pairs that do not parse are skipped.
        /// </summary>
        public void PopulateFromString(string text)
        {
            Clear();
            foreach (string pair in (text ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(':');
                if (parts.Length == 2 && int.TryParse(parts[0], out int key) && int.TryParse(parts[1], out int value))
                    this[key] = value;
            }
        }

        public override string ToString()
        {
            return string.Join(";", this.Select(pair => pair.Key.ToString(CultureInfo.InvariantCulture) + ":" + pair.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>
    /// The kinds of aircraft positions.
    /// </summary>
    public class AircraftFolder
    {
        public enum PositionType
        {
            Aircraft = 1,
            Device = 2,
            Measure = 3,
            Folder = 4
        }
    }

    /// <summary>
    /// The interval types of MaintenanceInterval.IntervalTypes as numbers.
    /// </summary>
    public static class MaintenanceIntervalType
    {
        public const int OpTime = (int)MaintenanceInterval.IntervalTypes.HOURS;
        public const int cyclic1 = (int)MaintenanceInterval.IntervalTypes.CYCLES1;
        public const int cyclic2 = (int)MaintenanceInterval.IntervalTypes.CYCLES2;
        public const int cyclic3 = (int)MaintenanceInterval.IntervalTypes.CYCLES3;
        public const int cyclic4 = (int)MaintenanceInterval.IntervalTypes.CYCLES4;
        public const int counter1 = (int)MaintenanceInterval.IntervalTypes.COUNTER1;
        public const int counter2 = (int)MaintenanceInterval.IntervalTypes.COUNTER2;
        public const int counter3 = (int)MaintenanceInterval.IntervalTypes.COUNTER3;
        public const int counter4 = (int)MaintenanceInterval.IntervalTypes.COUNTER4;
    }
}
