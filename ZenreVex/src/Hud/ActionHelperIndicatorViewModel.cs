/*
 * Tracks whether an action-helper indicator for one room should show as active, based on two event
 * streams that may arrive on different threads. Each dynamic message for the room turns the
 * indicator on and records its game number. A later auto-imported hero hand with the same number
 * consumes that record. An imported hand with no matching record turns the indicator off. Both
 * handlers serialize on one private lock, so the shared game-number set and the flags change
 * together.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Import;
using Gurock.SmartInspect;
using Common;

namespace ZenreVex.Hud
{
    public class ActionHelperIndicatorViewModel : ObservableObject
    {
        #region props

        private bool isActive;
        public bool IsActive 
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }
        private bool isHandsAutoImporting;
        public bool IsHandsAutoImporting
        {
            get
            {
                return isHandsAutoImporting;
            }
            set
            {
                isHandsAutoImporting = value;
                RaisePropertyChanged("IsHandsAutoImporting");
            }
        }
        private string programAbbreviation;
        public string ProgramAbbreviation
        {
            get
            {
                return programAbbreviation;
            }
            set
            {
                programAbbreviation = value;
            }
        }
        private string programName;
        public string ProgramName
        {
            get
            {
                return programName;
            }
            set
            {
                programName = value;
            }
        }
        private Rooms room;
        public Rooms Room
        {
            get
            {
                return room;
            }
            set
            {
                room = value;
            }
        }

        private AutoImportWorker autoImportWorker;
        private object multithreadingLocker = new object();

        #endregion

        #region methods

        /// <summary>
        /// Example: a message for game 42 arrives, so IsActive becomes true and the set holds {42}.
        /// Hand 42 is then imported, 42 is removed and the indicator stays on. Hand 43 is imported
        /// with no message before it, so IsActive becomes false.
        /// </summary>
        public virtual void OnHandAutoImported(Hand hand)
        {
            lock (multithreadingLocker)
            {
                // Only hands from this view model's room that include the hero count, and only
                // while auto-import is running; other hands leave every flag untouched.
                if (hand.Room == Room && hand.HasHero && AutoImportWorker.IsStarted)
                {
                    IsHandsAutoImporting = true;
                    // Returning here keeps IsActive as it is, because the hand was already seen
                    // live and each recorded number is matched at most once.
                    if (ReceivedGameNumbers.Contains(hand.GameNumber))
                    {
                        ReceivedGameNumbers.Remove(hand.GameNumber);
                        return;
                    }
                    else if(IsActive)
                    {
                        LogSessions.Main.LogMessage("Turn off isActive for Room = " + this.Room);
                        IsActive = false;
                    }                    
                }
            }
        }

        /// <summary>
        /// Holds game numbers seen in dynamic messages that no imported hand has matched yet;
        /// within this class it is read and changed only under multithreadingLocker.
        /// </summary>
        public HashSet<long> ReceivedGameNumbers = new HashSet<long>();

        public virtual void OnDynamicMessagesSequenceProcessed(DynamicHandData msg)
        {
            lock (multithreadingLocker)
            {
                if (msg != null)
                {
                    if (msg.Room == Room)
                    {
                        // Each non-null message for this room switches the indicator on, even when
                        // its game number is already recorded.
                        IsActive = true;
                        if (!ReceivedGameNumbers.Contains(msg.GameNumber))
                        {
                            ReceivedGameNumbers.Add(msg.GameNumber);
                        }                        
                    }
                }
            }
        }
        #endregion
    }
}
