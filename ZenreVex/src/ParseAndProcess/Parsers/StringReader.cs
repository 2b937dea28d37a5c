/*
 * Parses hand-history text with one forward cursor over a single string: Stroke holds the text and
 * Index marks the next character to read. Skips, number, text, date and card readers build on one
 * another, and the digit and text loops all advance through ReadNext. Many methods return the
 * reader itself so calls can be chained. The Read* methods near the end store their results on the
 * HandParseResult given to the constructor. On and Contains run a callback from just past a found
 * marker and then put Index back, so a look ahead never moves the main reading position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    public class StringReader
    {
        /// <summary>
        /// Text being parsed; it is readonly, so any position found with IndexOf stays valid for
        /// the life of the reader.
        /// </summary>
        public readonly string Stroke;
        /// <summary>
        /// Cursor into Stroke; Stroke.Length means "at the end". Skip, SkipTo and MoveBack set it
        /// without checks, so callers must keep it in 0..Length.
        /// </summary>
        public int Index;
        /// <summary>
        /// Null when the one-argument constructor is used; every method from ReadGameNumber onward
        /// that stores a value needs it set.
        /// </summary>
        public readonly HandParseResult HandParseResult;
        /// <summary>
        /// These character properties index Stroke directly and throw IndexOutOfRangeException past
        /// the end, so test the matching Has* property first.
        /// </summary>
        public char Current           { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke[this.Index]; } }
        public bool HasCurrent        { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke.Length > this.Index; } }
        public char NextChar          { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke[this.Index + 1]; } }
        public bool HasNext           { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke.Length > this.Index + 1; } }
        public bool HasNextNext       { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke.Length > this.Index + 2; } }
        public char NextNext        { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke[this.Index + 2]; } }
        public bool HasNextNextNext   { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke.Length > this.Index + 3; } }
        public char NextNextNext    { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke[this.Index + 3]; } }
        /// <summary>
        /// Only tests the lower bound; together with HasCurrent it brackets the valid range of
        /// Index.
        /// </summary>
        public bool HasPrevious       { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Index > 0; } }
        public char Previous        { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Stroke[this.Index - 1]; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(char c, Action<StringReader> action)
        {
            // The search starts at Index itself, so a c sitting on Index is found; on "Seat 3:
            // Bob" from 0, On(':') runs the action with Index 7.
            int leftIndex = this.Stroke.IndexOf(c, this.Index);
            if (leftIndex != -1)
            {
                int oldIndex = this.Index;
                this.Index = leftIndex + 1;
                action(this);
                // Whatever the action did to Index is discarded, so it cannot move the caller's
                // position.
                this.Index = oldIndex;
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public bool Contains(string substring, Action<StringReader> action)
        {
            // Behaves like On(string) but reports whether the marker was found, so the caller can
            // branch on it.
            int leftIndex = this.Stroke.IndexOf(substring, this.Index, StringComparison.Ordinal);
            if (leftIndex != -1)
            {
                int oldIndex = this.Index;
                this.Index = leftIndex + substring.Length;

                action(this);

                this.Index = oldIndex;

                return true;   
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(string substring, Action<StringReader> action)
        {
            int leftIndex = this.Stroke.IndexOf(substring, this.Index, StringComparison.Ordinal);
            if (leftIndex != -1)
            {
                int oldIndex = this.Index;
                this.Index = leftIndex + substring.Length;
                
                action(this);

                this.Index = oldIndex;
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(string substring, Action<StringReader> action, int maxLength)
        {
            // Only the maxLength characters from Index are searched and the whole substring must
            // fit in that window; if Index + maxLength passes Stroke.Length, IndexOf throws
            // ArgumentOutOfRangeException.
            int leftIndex = this.Stroke.IndexOf(substring, this.Index, maxLength, StringComparison.Ordinal);
            if (leftIndex != -1)
            {
                int oldIndex = this.Index;
                this.Index = leftIndex + substring.Length;

                action(this);

                this.Index = oldIndex;
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader(string stroke)
        {
            // Leaves HandParseResult null, so this reader suits only the scanning methods, not the
            // ones that store results.
            this.Stroke = stroke;
        }

        public StringReader(string stroke, HandParseResult handParseResult)
        {
            this.Stroke = stroke;
            this.HandParseResult = handParseResult;
        }

        /// <summary>
        /// Steps over one character, such as the space after a nickname.
        /// </summary>
        public StringReader Skip() => this.Skip(1);

        public StringReader ReturnOnStart()
        {
            // Rewinds to the first character so the same text can be scanned again from the start.
            this.Index = 0;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader Skip(int count)
        {
            // No bounds check: a count past the end leaves HasCurrent false, so later reads return
            // null or 0.
            this.Index += count;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipTo(int index)
        {
            this.Index = index;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipToEnd()
        {
            this.Index = this.Stroke.Length;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader MoveBack(int count)
        {
            // Going below zero makes HasCurrent true while Current throws, so callers must not
            // step back past the start.
            this.Index -= count;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipAfter(char c)
        {
            // Does nothing once at the end. When c is missing, the reader jumps to the end instead
            // of staying put, so later reads find nothing rather than reading the wrong field.
            if (this.HasCurrent)
            {
                int leftIndex = this.Stroke.IndexOf(c, this.Index);
                if (leftIndex == -1)
                    this.Index = this.Stroke.Length;
                else
                    this.Index = leftIndex + 1;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipAfter(string s)
        {
            // Lands right after the whole marker: from 0 on "Rake $2", SkipAfter("Rake ") leaves
            // Index 5, on '$'.
            if (this.HasCurrent)
            {
                int leftIndex = this.Stroke.IndexOf(s, this.Index, StringComparison.Ordinal);
                if (leftIndex == -1)
                    this.Index = this.Stroke.Length;
                else
                    this.Index = leftIndex + s.Length;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipUntilDigit()
        {
            // Stops on the first character that passes IsDigit or at Stroke.Length; ReadNext
            // returns false when it reaches the end, which ends the loop with HasCurrent false.
            while ((this.HasCurrent && !this.Current.IsDigit()) && this.ReadNext()) { }      
            
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipUntiNonZeroDigit()
        {
            // Same walk as SkipUntilDigit, but it stops where IsNonZeroDigit holds.
            while (this.HasCurrent && !this.Current.IsNonZeroDigit() && this.ReadNext()) { }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipSpaces()
        { 
            // Only the plain space character is skipped.
            while (this.HasCurrent && (this.Current == ' ') && this.ReadNext()) { }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadInt(Action<int> onReaded)
        {
            // ReadInt returns null when no digit remains, and d.Value then throws
            // InvalidOperationException, so the callback only ever gets a number.
            int? d = ReadInt();
            onReaded(d.Value);
            
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadLong(Action<long> onReaded)
        {
            long? l = ReadLong();
            onReaded(l.Value);

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadInt(out int? res)
        {
            res = this.ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? ReadInt()
        {
            // Returns null when no digit remains, and leaves Index at the end.
            return this.SkipUntilDigit().ReadIntFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? ReadLong()
        {
            return this.SkipUntilDigit().ReadLongFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? ReadIntFromCurrent(bool skipZeros = true)
        {
            // Shares the digit and comma rules of ReadLongFromCurrent, then narrows the result to
            // int.
            long? l = this.ReadLongFromCurrent(skipZeros);
            if (l == null)
                return null;
            return (int)l.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? ReadLongFromCurrent(bool skipZeros = true)
        {
            // Stays null until a digit is taken, so a null result means Current was not a digit.
            long? intValue = null;
            
            while (this.HasCurrent && this.Current.IsDigitOrComma())
            {
                // A comma counts as a thousands separator only when three digits follow: "1,250"
                // gives 1250, while "3,5" stops at the comma and gives 3.
                if (this.Current == ',')
                {
                    if(this.HasNext && this.NextChar.IsDigit() && this.HasNextNext && this.NextNext.IsDigit() && this.HasNextNextNext && this.NextNextNext.IsDigit())
                        this.ReadNext();
                    else break;
                }

                // Adds one decimal digit; after a separator, ReadNext has already moved onto the
                // digit that follows it.
                intValue = (intValue ?? 0) * 10 + (long)char.GetNumericValue(this.Current);
                this.ReadNext();

                // With skipZeros, leading zeros are swallowed ("007" gives 7), and a lone zero
                // returns 0 once no digit follows. Without skipZeros, a zero returns at once, so
                // each zero is read on its own.
                if ((intValue == 0) && (!skipZeros || !this.HasCurrent || !this.Current.IsDigit()))
                    return 0;
            }

            return intValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(char endChar, out string res)
        {
            res = this.ReadUntil(endChar);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(char endChar, Action<string> onReaded)
        {
            onReaded(this.ReadUntil(endChar));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(char endChar)
        {
            // Returns null when Current is already endChar, and also when the reader starts at the
            // end.
            string temp = null;

            while (this.HasCurrent)
            {
                if (endChar == this.Current)
                    break;

                int leftIndex = this.Stroke.IndexOf(endChar, this.Index);
                // If endChar never appears again, the reader moves to the end and returns null
                // instead of the rest of the text.
                if (leftIndex == -1)
                {
                    this.Index = this.Stroke.Length;
                    return null;
                }

                // The text excludes endChar and Index is left on endChar, so a second call returns
                // null until the caller skips it: "Bob: calls" gives "Bob" with Index 3.
                temp = this.Stroke.Substring(this.Index, leftIndex - this.Index);
                this.Index += temp.Length;
                break;
            }
            return temp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadWord()
        {
            string temp = null;

            while (this.HasCurrent)
            {
                // Reads up to the next space or to the end of the text. It returns null when
                // Current is a space or at the end, and leaves Index on the space.
                if (this.Current != ' ') {
                    int leftIndex = this.Stroke.IndexOf(' ', this.Index);
                    temp = (leftIndex != -1) ? this.Stroke.Substring(this.Index, leftIndex - this.Index) : this.Stroke.Substring(this.Index);
                    this.Index += temp.Length; 
                    break;
                }
                else
                    return null;
            }

            return temp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(Func<StringReader, bool> toBreak, Action<string> onReaded)
        {
            onReaded(this.ReadUntil(toBreak));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(Func<StringReader, bool> toBreak)
        {
            // Returns null when toBreak holds at the start or the reader is at the end.
            if (this.HasCurrent && !toBreak(this))
            {
                var sb = new StringBuilder();

                while (true)
                {
                    sb.Append(this.Current);
                    // If the end is reached before toBreak fires, the collected text is dropped
                    // and null is returned, with Index at Stroke.Length.
                    if (!this.ReadNext())
                        return null;

                    // toBreak is tested only after each move, so the starting character is always
                    // taken; "Bob calls" with a space test gives "Bob".
                    if (toBreak(this))
                        break;
                }

                return sb.ToString();
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(int index, Action<string> onReaded)
        {
            onReaded(this.ReadUntil(index));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(int index)
        {
            // Needs at least two characters left and a target past Index; otherwise it returns
            // null without moving. The text read excludes the character at index.
            if (this.HasNext && (index > this.Index))
            {
                string res = this.Stroke.Substring(this.Index, index - this.Index);
                this.Index = index;
                return res;
            }
            return null;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDouble(Action<double> onReaded)
        {
            onReaded(this.ReadDouble());
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDouble()
        {
            // Returns 0 when no digit remains, because SkipUntilDigit leaves the reader at the
            // end.
            return this.SkipUntilDigit().ReadDoubleFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDoubleFromCurrent(bool skipOne)
        {
            // Steps over one character, for example a currency sign, before reading.
            if (skipOne)
                this.Index++;
            return this.ReadDoubleFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDoubleFromCurrent()
        {
            double doubleValue = 0;
            int intValuePart = 0;
            int fraction = 0;
            int? intValue;

            if (!this.HasCurrent)
                return 0;

            // Expects a digit at Current: a null integer part makes .Value throw.
            intValue = this.ReadIntFromCurrent(true);
            doubleValue = intValue.Value;

            // A separator counts only when a digit follows, so "3." or "3, " stop at 3. A comma
            // after fewer than three digits acts as a decimal point: "2,50" gives 2.5.
            if (!this.HasCurrent || !this.Current.IsPointOrComma() || !this.HasNext || !this.NextChar.IsDigit())
                return doubleValue;

            // skipZeros is false so the zeros right after the separator come back one at a time
            // and are counted by the loop below.
            intValue = this.Skip(1).ReadIntFromCurrent(false);
            intValuePart = intValue.Value;

            // A zero part means the fraction began with a zero. Each leading zero is counted in
            // fraction, which adds one decimal place to the divisor below, and the digits after
            // them are read as the fractional value.
            while (intValuePart == 0)
            {
                fraction++;
                intValue = this.HasCurrent && this.Current.IsDigit() ? this.ReadIntFromCurrent(false) : null;

                if (intValue == null)
                    return doubleValue;
                intValuePart = intValue.Value;
            }

            // The divisor has as many decimal places as the digits read plus the zeros counted:
            // "12.05" gives 12 + 5 / 10^(1+1) = 12.05, and "1.50" gives 1 + 50 / 10^2 = 1.5.
            return doubleValue + intValuePart / Math.Pow(10, Math.Floor(Math.Log10(intValuePart) + 1 + fraction));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(string s, int maxCharsToCheck)
        {
            // Looks only inside the next maxCharsToCheck characters and does not move; the window
            // must not pass the end of Stroke.
            return this.Stroke.IndexOf(s, this.Index, maxCharsToCheck, StringComparison.Ordinal) != -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(string s)
        {
            return this.Stroke.IndexOf(s, this.Index, StringComparison.Ordinal) != -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(char c)
        {
            return this.Stroke.IndexOf(c, this.Index) != -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Next(string s)
        {
            // Ordinal, character-by-character match at Index without moving. It returns false when
            // s would run past the end, and an empty s always matches.
            if (s.Length + this.Index <= this.Stroke.Length)
            {
                int i = 0;
                while (i < s.Length)
                {
                    if (this.Stroke[this.Index + i] != s[i])
                        return false;
                    i++;
                }
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Next(char c)
        {
            if (this.HasCurrent && (this.Current == c))
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadNext(int count)
        {
            string subString = null;
            if (this.HasCurrent)
            {
                // Clips the count at the end of the text: with three characters left, ReadNext(6)
                // returns those three. It returns null at the end.
                subString = this.Stroke.Substring(this.Index, Math.Min(this.Stroke.Length - this.Index, count));
                this.Index += subString.Length;
            }
            return subString;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadNext()
        {
            // At the end it does nothing and returns false. Otherwise it advances one character
            // and returns true only if a character is left to read.
            if (this.Stroke.Length > this.Index)
            {
                this.Index++;
                return this.Stroke.Length != this.Index;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDateTime(string format, Action<DateTime?> onReaded)
        {
            onReaded(this.ReadDateTime(format));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? ReadDateTime(string format = "yyyy/MM/dd H:mm:ss")
        {
            DateTime dt;
            
            // For short formats, the text is taken up to the first ':' plus six more characters,
            // which cover ":mm:ss" of the default format. Longer formats take exactly
            // format.Length characters after the spaces.
            string date = (format.Length <= 19) ? this.SkipSpaces().ReadUntil(':') + this.ReadNext(6) : this.SkipSpaces().ReadNext(format.Length);
            if (DateTime.TryParseExact(date, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;

            // The retry appends one more character. The characters read here stay consumed whether
            // or not either parse succeeds.
            if (DateTime.TryParseExact(date + this.ReadNext(1), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadPlayer(List<PlayerParsedData> playersSorted)
        {
            // The first nickname in list order that matches at Index wins. When one nickname
            // begins with another, the longer one must come earlier in the list to be picked.
            foreach (PlayerParsedData playerParsedData in playersSorted)
            {
                if (this.Next(playerParsedData.Nickname))
                {
                    this.Skip(playerParsedData.Nickname.Length);

                    return playerParsedData;
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Card ReadCard()
        {
            Card card;
            // Passes the value and suit characters to Card.TryParse and advances two on success;
            // on failure it returns null and Index does not move.
            if (this.HasCurrent && this.HasNext && Card.TryParse(this.Current, this.NextChar, out card))
            {
                this.Index += 2;
                return card;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Card ReadCardTenAsDigit()
        {
            Card card;
            // Handles a ten written as "10". The suit is taken two characters ahead and the reader
            // then advances past it.
            if (this.Current == '1')
            {
                // Any '1' is taken as a ten. There are no Has* checks, so at least three
                // characters must remain here, and two for other cards.
                if (Card.TryParse('T', this.NextNext, out card))
                {
                    this.Index += 3;
                    return card;
                }

                return null;
            }

            if (Card.TryParse(this.Current, this.NextChar, out card))
            {
                this.Index += 2;
                return card;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadGameNumber()
        {
            // Throws InvalidOperationException when no digit remains, because ReadLong returns
            // null.
            this.HandParseResult.GameNumber = this.ReadLong().Value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDatePlayed(string format = "yyyy/MM/dd H:mm:ss")
        {
            this.HandParseResult.DatePlayed = this.ReadDateTime(format);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadButtonSeatNumber()
        {
            this.HandParseResult.ButtonSeatNmb = this.ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNameUntil(char c)
        {
            // The name ends before c, with trailing spaces removed.
            this.HandParseResult.TableName = this.ReadUntil(c).TrimEnd();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNameAfter(char c)
        {
            // Index stays on c, so the stored name includes c. When ReadUntil returns null, the
            // string concatenation gives c alone.
            this.HandParseResult.TableName = this.ReadUntil(c) + c;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableSize()
        {
            this.HandParseResult.TableSize = this.ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableSizeAfter(char c)
        {
            // Takes the first number after c, or null when none follows.
            this.HandParseResult.TableSize = this.SkipAfter(c).ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNumber()
        {
            this.HandParseResult.TableNumber = this.ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNumberCurrent()
        {
            this.HandParseResult.TableNumber = this.ReadIntFromCurrent();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadRakeAfter(char c)
        {
            // Rake becomes 0 when no digit follows the marker.
            this.HandParseResult.Rake = this.SkipAfter(c).ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadRakeAfter(string s)
        {
            this.HandParseResult.Rake = this.SkipAfter(s).ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadBuyin()
        {
            this.HandParseResult.TournamentInfo.BuyIn = this.ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Shows the text with '*' at the cursor: at Index 3 on "Bob: raises" it gives "Bob*:
            // raises".
            return this.Stroke.Insert(this.Index, "*");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentId()
        {
            this.HandParseResult.TournamentInfo.TournamentId = this.ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentRake()
        {
            this.HandParseResult.TournamentInfo.Rake = this.ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentCurrency()
        {
            // Uses the same symbol reading as ReadCurrency but stores the result on
            // TournamentInfo.
            this.HandParseResult.TournamentInfo.Currency = this.ReadCurrencyFromStart();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadAnte()
        {
            this.HandParseResult.Ante = this.ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadSBAmount()
        {
            this.HandParseResult.SBAmount = this.ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadBBAmount()
        {
            this.HandParseResult.BBAmount = this.ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadCurrency()
        {
            this.HandParseResult.Currency = this.ReadCurrencyFromStart();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Currencies? ReadCurrencyFromStart()
        {
            // Recognizes only these three symbols and steps past the symbol. Anything else returns
            // null without moving, and Current must exist.
            if (this.Current == '$')
            {
                this.ReadNext();
                return Currencies.Dollar;
            }
            if (this.Current == '€')
            {
                this.ReadNext();
                return Currencies.Euro;
            }
            if (this.Current == '£')
            {
                this.ReadNext();
                return Currencies.Pound;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadHeroPlayer(List<PlayerParsedData> playersSorted)
        {
            // A matching nickname must be at Index: with no match, p is null and the next line
            // throws NullReferenceException.
            PlayerParsedData p = this.ReadPlayer(playersSorted);
            p.IsHero = true;
            this.HandParseResult.HeroName = p.Nickname;
            return p;
        }
    }
}
