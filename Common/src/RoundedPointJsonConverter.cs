/*
 * Writes WPF Point values as one "X,Y" JSON string with both coordinates rounded. Because CanRead
 * is false, Json.NET never uses this converter when reading.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Newtonsoft.Json;

/// <summary>
/// Json converter that converts all Point properties of an object to be serialized
/// into "X,Y" strings, rounding the coordinates to a fixed number of digits.
/// </summary>
namespace Common
{
    public class RoundedPointJsonConverter : JsonConverter
    {
        private readonly int numDigitsRound;

        public RoundedPointJsonConverter(int numDigitsRound) {
            this.numDigitsRound = numDigitsRound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            var point = (Point)value;
            // With numDigitsRound 2, Point(1.23456, 7.8) becomes "1.23,7.8". The coordinates are
            // turned into text by plain string concatenation, not through a JSON number.
            var newPoint = new Point(Math.Round(point.X, numDigitsRound), Math.Round(point.Y, numDigitsRound));
            writer.WriteValue(newPoint.X + "," + newPoint.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }

        public override bool CanRead
        {
            // False makes Json.NET skip this converter on deserialization, so ReadJson is never
            // reached.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvert(Type objectType) {
            // Only System.Windows.Point matches exactly, so a nullable Point is not claimed.
            return objectType == typeof(Point);
        }
    }
}
