/*
 * Exception types for failures in data loading and in handling, parsing and processing hands. The
 * hand exceptions keep the hand, or its raw text, that was being worked on, and their ToString
 * overrides put it in a labelled block between the message, the stack trace and the inner
 * exception, so a logged error shows its input. Every member is marked NoInlining, so each one
 * stays its own frame in stack traces.
 */
using System.Runtime.CompilerServices;
using System;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
	/// <summary>
	/// Base for data errors; LoadingBaseStatsException derives from it, so a catch of this type
	/// also catches base-stats load failures.
	/// </summary>
	public class DataFatalException : Exception
	{
        [MethodImpl(MethodImplOptions.NoInlining)] public DataFatalException() { }

        [MethodImpl(MethodImplOptions.NoInlining)] public DataFatalException(string message) : base(message) { }

        [MethodImpl(MethodImplOptions.NoInlining)] public DataFatalException(string message, Exception inner) : base(message, inner) { }
    }

	public partial class HandHandlingException : Exception
	{
        /// <summary>
        /// Set by both constructors and read by ToString, which prints its HH text under the Hh
        /// label.
        /// </summary>
        public Hand Hand;

        [MethodImpl(MethodImplOptions.NoInlining)] public HandHandlingException(string message, Hand hand, Exception inner) : base(message, inner) { Hand = hand; }

        /// <summary>
        /// Uses a fixed message for callers that only have the hand and the cause.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public HandHandlingException(Hand hand, Exception inner) : this("Exception in hand handling", hand, inner) { }

        /// <summary>
        /// The message, the hand's text, the stack trace and the inner exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public override string ToString() => $"{Message}\r\nHh\r\n{Hand.HH}\r\n\r\nStack\r\n{StackTrace}\r\n\r\nInner\r\n{InnerException}";
    }

	public partial class HandParsingException : Exception
	{
        /// <summary>
        /// Holds the hand text given to the constructors; ToString prints it under the Hh label.
        /// </summary>
        public string Hh { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The inner exception defaults to null, so a parse error can be raised without an
        /// underlying cause.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public HandParsingException(string message, string hh, Exception inner = null) : base(message, inner) { Hh = hh; }

        [MethodImpl(MethodImplOptions.NoInlining)] public HandParsingException(string hh, Exception inner) : this("Hand parsing exception", hh, inner) { }

        /// <summary>
        /// Separates sections with \n, unlike the \r\n used by the other two hand exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public override string ToString() => $"{Message}\nHh\n{Hh}\n\nStackTrace\n{StackTrace}\n\nInnerStackTrace\n{InnerException}";
    }

	public class HandProcessingException : Exception
	{
        /// <summary>
        /// No constructor assigns this, so it has a value only if set after construction; otherwise
        /// ToString falls back to the hand.
        /// </summary>
        public string Hh { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public Hand Hand;

        [MethodImpl(MethodImplOptions.NoInlining)] public HandProcessingException() { }

        [MethodImpl(MethodImplOptions.NoInlining)] public HandProcessingException(string message) : base(message) { }

        [MethodImpl(MethodImplOptions.NoInlining)] public HandProcessingException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// The only constructor that records a hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public HandProcessingException(Hand hand, Exception inner) : base("Hand processing exception", inner) { Hand = hand; }

        /// <summary>
        /// Prefers the raw text and falls back to the hand's message as JSON; if both are null the
        /// section is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public override string ToString() => $"{Message}\r\nHh\r\n{Hh ?? Hand?.DynamicMessage?.ToJson()}\r\n\r\nStackTrace\r\n{StackTrace}\r\n\r\nInner\r\n{InnerException}";
    }

	/// <summary>
	/// Adds no state; it exists as its own type beneath DataFatalException.
	/// </summary>
	public class LoadingBaseStatsException : DataFatalException
	{
        [MethodImpl(MethodImplOptions.NoInlining)] public LoadingBaseStatsException() { }

        [MethodImpl(MethodImplOptions.NoInlining)] public LoadingBaseStatsException(string message) : base(message) { }

        [MethodImpl(MethodImplOptions.NoInlining)] public LoadingBaseStatsException(string message, Exception inner) : base(message, inner) { }

    }
}
