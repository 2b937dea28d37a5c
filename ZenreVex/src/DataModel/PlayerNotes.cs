/*
 * A protobuf-serializable note model. PlayerNotes holds a player's Note list, and each Note
 * carries a group id and name, a filter id, a date and a NoteBoxData with XAML text and NotedHand
 * entries. The ProtoMember numbers fix the stored layout, so changing or reusing a number breaks
 * reading of existing data. PlayerNotes also answers emptiness checks and lookups by filter and by
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    [Serializable]
    [ProtoContract]
    public class Note
    {
        [ProtoMember( 1 )]
        public Guid Id;

        [ProtoMember( 2 )]
        public Guid NoteGroupId;

        [ProtoMember( 3 )]
        public String NoteGroupName;

        [ProtoMember( 4 )]
        public NoteBoxData NoteBoxData;

        [ProtoMember( 5 )]
        public DateTime DateWritten;

        [ProtoMember( 6 )]
        public int FilterId;
    }

    /// <summary>
    /// Keeps data written in a note box.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class NoteBoxData
    {
        [ProtoMember( 1 )]
        public String DocumentsXaml;

        [ProtoMember( 2 )]
        public List<NotedHand> NotedHands;

        /// <summary>
        /// Counts as empty when the text is null or whitespace and there are no noted hands.
        /// NotedHands must be non-null here.
        /// </summary>
        public bool IsEmpty()
        {
            return String.IsNullOrWhiteSpace( DocumentsXaml ) && NotedHands.Count == 0;
        }

        public override string ToString()
        {
            return $"NoteBoxData. \n{nameof( DocumentsXaml )} == {DocumentsXaml}\n{nameof( NotedHands )} = \n{NotedHands.AggregateToStr( x => x.ToString(), "\n" )}";
        }
    }

    [Serializable]
    [ProtoContract]
    public class NotedHand
    {
        [ProtoMember( 1 )]
        public string Hh;

        [ProtoMember( 2 )]
        public int OffsetIndex;

        public override string ToString()
        {
            // Shows only the first line of Hh, followed by an ellipsis.
            return $"{nameof( NotedHand )}. {nameof( OffsetIndex )} = {OffsetIndex}, Hh = {Hh.Split( '\n' ).First()}...";
        }
    }

    [ProtoContract]
    public class PlayerNotes
    {
        [ProtoMember( 1 )]
        public NicknameRoom Player;

        [ProtoMember( 2 )]
        public List<Note> Notes = new List<Note>();

        /// <summary>
        /// True when no note has a non-empty box. Notes whose NoteBoxData is null count as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return Notes.Count == 0 || !Notes.Any( x => x.NoteBoxData != null && !x.NoteBoxData.IsEmpty() );
        }

        /// <summary>
        /// Same test, but only notes with FilterId 0 are considered. A player whose only non-empty
        /// notes are tied to a filter still reports empty here.
        /// </summary>
        public bool IsEmptyExceptStatNotes()
        {
            return Notes.Count == 0 || !Notes.Any( x => x.NoteBoxData != null && !x.NoteBoxData.IsEmpty() && x.FilterId == 0 );
        }

        public HashSet<int> GetFilterIdsWithNotes()
        {
            // Yields each distinct FilterId once. This includes 0 when a note has no filter, and
            // includes notes whose box is empty.
            return Notes.Distinct( x => x.FilterId ).ToHashSet();
        }

        /// <summary>
        /// Get all notes by note group. 
        /// </summary>
        public List<Note> GetNotes( Guid noteGroupId )
        {
            return Notes.Where( x => x.NoteGroupId == noteGroupId ).ToList();
        }

    }


}
