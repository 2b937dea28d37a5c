/*
 * Rounds double values to a fixed number of decimal places when Json.NET writes them, and takes no
 * part in reading.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

/// <summary>
/// Json converter that rounds all double properties of an object to be serialized
/// to a fixed number of digits.
/// </summary>
namespace Common
{
    public class RoundedDoubleJsonConverter : JsonConverter
    {
        /// <summary>
        /// Passed to Math.Round, which accepts 0 to 15 digits and throws for any other count when a
        /// value is written.
        /// </summary>
        private readonly int numDigitsRound;

        public RoundedDoubleJsonConverter(int numDigitsRound) {
            this.numDigitsRound = numDigitsRound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            double d = (double)value;
            // Math.Round by default rounds midpoints to even. With numDigitsRound 2, 3.14159 is
            // written as 3.14.
            d = Math.Round(d, numDigitsRound);
            writer.WriteValue(d);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }

        public override bool CanRead
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvert(Type objectType) {
            // Exact type match, so nullable double members are not handled by this converter.
            return objectType == typeof(double);
        }
    }
}
