/*
 * Defines a Prism event whose payload, DynamicHandData, carries a hand's game number, room, table
 * window handle and side-software value to its subscribers.
 */
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using Microsoft.Practices.Prism.Events;
using System;
using System.Windows;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Published when a new hand arrives for a live table, identified by room and window handle.
    /// </summary>
    public class DynamicNewHandReceived : CompositePresentationEvent<DynamicHandData>
    {

    }
    /// <summary>
    /// Its values are set by the constructor but remain writable afterwards through public fields
    /// and a setter.
    /// </summary>
    public class DynamicHandData
    {
        private SideSoftware _sideSoftware;

        /// <summary>
        /// No argument is checked, so a zero handle passes through as given.
        /// </summary>
        public DynamicHandData(long gameNumber, Poker.Rooms room, IntPtr tableHwnd, SideSoftware sideSoftware)
        {
            GameNumber = gameNumber;
            Room = room;
            TableHwnd = tableHwnd;
            _sideSoftware = sideSoftware;
        }

        public long GameNumber;

        public SideSoftware SideSoftware
        {
            get { return _sideSoftware; }
            set { _sideSoftware = value; }
        }

        public Poker.Rooms Room;

        public IntPtr TableHwnd;

    }
}
