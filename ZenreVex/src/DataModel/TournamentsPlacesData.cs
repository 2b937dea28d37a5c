/*
 * Counts how often each finish place occurs and reports each count as a percentage of all recorded
 * finishes. AddPlace keeps PlaceCounts and TotalPlaces in step, and the percentage properties read
 * both through GetPlaceCount.
 */
using System;
using Common;

namespace ZenreVex.DataModel {
    /// <summary>
    /// Finish-place histogram: places 0 to 10 and a bucket for 11 and above.
    /// </summary>
    public class TournamentsPlacesData{
        public int[] PlaceCounts = new int[12];
        public int TotalPlaces;

        /// <summary>
        /// Negative places throw. Places 11 and up share index 11, so place 15 is counted with
        /// place 11. Place 0 has its own slot and still adds to TotalPlaces. Returns this so calls
        /// can be chained.
        /// </summary>
        public TournamentsPlacesData AddPlace(int place){
            if (place < 0)
                throw new ArgumentException($"place can't be {place}");

            PlaceCounts[place >= 11 ? 11 : place]++;
            TotalPlaces++;
            return this;
        }

        public int GetPlaceCount(int place) => PlaceCounts[place >= 11 ? 11 : place];

        /// <summary>
        /// Percentage of all finishes: 3 firsts out of 12 gives 25 before Rounded(1) is applied.
        /// With no finishes the result is 0 instead of a division by zero. Place 0 counts in
        /// TotalPlaces, so these eleven values sum below 100 when zeros are recorded.
        /// </summary>
        public double Places1st => TotalPlaces == 0 ? 0 : (GetPlaceCount(1)/(double)TotalPlaces*100).Rounded(1);
        public double Places2st => TotalPlaces == 0 ? 0 : (GetPlaceCount(2)/(double)TotalPlaces*100).Rounded(1);
        public double Places3st => TotalPlaces == 0 ? 0 : (GetPlaceCount(3)/(double)TotalPlaces*100).Rounded(1);
        public double Places4st => TotalPlaces == 0 ? 0 : (GetPlaceCount(4)/(double)TotalPlaces*100).Rounded(1);
        public double Places5st => TotalPlaces == 0 ? 0 : (GetPlaceCount(5)/(double)TotalPlaces*100).Rounded(1);
        public double Places6st => TotalPlaces == 0 ? 0 : (GetPlaceCount(6)/(double)TotalPlaces*100).Rounded(1);
        public double Places7st => TotalPlaces == 0 ? 0 : (GetPlaceCount(7)/(double)TotalPlaces*100).Rounded(1);
        public double Places8st => TotalPlaces == 0 ? 0 : (GetPlaceCount(8)/(double)TotalPlaces*100).Rounded(1);
        public double Places9st => TotalPlaces == 0 ? 0 : (GetPlaceCount(9)/(double)TotalPlaces*100).Rounded(1);
        public double Places10st => TotalPlaces == 0 ? 0 : (GetPlaceCount(10)/(double)TotalPlaces*100).Rounded(1);
        public double Places11Higher => TotalPlaces == 0 ? 0 : (GetPlaceCount(11)/(double)TotalPlaces*100).Rounded(1);
    }
}
