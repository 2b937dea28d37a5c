/*
 * Models a date span and tests whether a date or another span falls within it, treating both ends
 * as inclusive. Both overlap checks are built on Contains.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common
{
    /// <summary>
    /// Class represents datetime constraint between start date and end date
    /// </summary>
    public partial class DateRange
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public TimeSpan TimeSpan 
        { [MethodImpl(MethodImplOptions.NoInlining)] get { return EndDate - StartDate; } } //[EndDate - StartDate]
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateRange()
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(DateTime date)
        {
            // Both bounds are inclusive, so a date equal to StartDate or EndDate is contained.
            return date >= StartDate && 
                   date <= EndDate;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Intersects(DateRange other)
        {
            // The spans overlap if any endpoint of one lies inside the other. For example, [1..5]
            // and [3..8] overlap because other.Contains(5) is true, and spans that only share an
            // endpoint also count.
            if (other.Contains(StartDate) ||
                Contains(other.StartDate) ||
                other.Contains(EndDate) ||
                Contains(other.EndDate))
            {
                return true;
            }
            
            return false;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Intersects(DateTime dateStart, DateTime dateEnd) 
            => Intersects(new DateRange(dateStart, dateEnd));
    }
}
