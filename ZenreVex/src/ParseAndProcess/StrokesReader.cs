using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
	public class StrokesReader
	{
		public string CurrentStroke
		{
			get { return strokes[currentStrokeId]; }
		}

		public bool HasCurrentStroke
		{
			get { return strokes.Count > currentStrokeId; }
		}

		public bool HasNextStroke
		{
			get { return strokes.Count > currentStrokeId + 1; }
		}

		public string NextStroke
		{
			get { return strokes[currentStrokeId + 1]; }
		}

		private readonly List<string> strokes;
		private int currentStrokeId;
		private List<PlayerParsedData> Players;
		private List<IParseTrigger> Triggers;
		public List<PlayerParsedData> PlayersSorted;

		protected HandParseResult HandParseResult;

		public StrokesReader(List<string> strokes, HandParseResult handParseResult)
		{
			Triggers = new List<IParseTrigger>();
			HandParseResult = handParseResult;
			this.strokes = strokes;
			// Current is built from the first line, so an empty list throws here.
			Current = new StringReader(CurrentStroke, handParseResult);
		}

		public StrokesReader(List<string> strokes)
		{
			Triggers = new List<IParseTrigger>();

			this.strokes = strokes;
			Current = new StringReader(CurrentStroke);
		}

		/// <summary>
		/// Возвращает первую строку из всех прочитанных строк.
		/// </summary>
		public StringReader First
		{
			// A fresh reader each call, without HandParseResult, so it does not move the shared
			// position.
			get { return new StringReader(strokes[0]); }
		}

		/// <summary>
		/// Текущая обрабатываемая в данный момент строка
		/// </summary>
		public StringReader Current { get; private set; }

		/// <summary>
		/// Переходит к следующей прочитанной строке и возвращает её.
		/// </summary>
		public StringReader Next()
		{
			ReadStroke();
			return Current;
		}

		/// <summary>
		/// Переходит к следующей прочитанной строке.
		/// </summary>
		public StrokesReader MoveNext()
		{
			ReadStroke();
			return this;
		}

		/// <summary>
		/// Выдаёт идущие подряд строки, которые начинаются со строки s (из текущей строки включительно).
		/// </summary>
		public IEnumerable<StringReader> StartedWith(String s)
		{
			if (!HasCurrentStroke)
				yield break;

			do
			{
				// The enumeration advances the shared reader; after it ends, the reader rests on
				// the first non-matching line.
				if (!CurrentStroke.StartsWith(s))
					yield break;

				yield return Current;
			} while (ReadStroke());
		}

		/// <summary>
		/// Выдаёт идущие подряд строки, которые начинаются со строки s (следующие строки).
		/// </summary>
		public IEnumerable<StringReader> NextStartedWith(String s)
		{
			// The current line is never yielded; reading starts with the line after it.
			while (ReadStroke())
			{
				if (!CurrentStroke.StartsWith(s))
					yield break;

				yield return Current;
			}
		}

		/// <summary>
		/// Читает строки до тех пор, пока не встретится строка s, входящая в число прочитанных.
		/// </summary>
		/// <param name="s">Строка, до которой нужно читать.</param>
		/// <returns></returns>
		public StringReader ReadUntil(string s)
		{
			// With an empty list this indexer throws; if s never appears the reader stops on the
			// last line.
			while (CurrentStroke != s)
			{
				if (!ReadStroke()) // Если в процессе выполнения функции мы дойдём до конца списка строк, нужно выйти.
					break;
			}

			return Current;
		}

		/// <summary>
		/// Пропускает указанное количество раз строку.
		/// </summary>
		public StrokesReader Skip(int count)
		{
			// Stops early when lines run out, so a large count cannot move past the end.
			for (var i = 0; i < count && HasCurrentStroke; i++)
				ReadStroke();

			return this;
		}

		/// <summary>
		/// Пропускает строки, начиная с текущей строки и заканчивая той, для которой выполнено условие toStop.
		/// Строка, для которой было выполнено условие, возвращается StringReader'ом.
		/// </summary>
		public StrokesReader SkipAfter(Func<String, bool> toStop)
		{
			do
			{
				// The matching line is passed as well, so the reader ends one line after it; if
				// nothing matches, it ends past the last line.
				if (toStop(CurrentStroke))
				{
					ReadStroke();
					break;
				}
			} while (ReadStroke());

			return this;
		}

		/// <summary>
		/// Пропускает строки, начиная с текущей, до тех пор, пока не будет выполнено условие.
		/// На строке, где условие выполняется, StringReader останавливается.
		/// </summary>
		public StrokesReader SkipUntil(Func<String, bool> toStop)
		{
			while (HasCurrentStroke)
			{
				if (toStop(CurrentStroke))
					break;

				if (!ReadStroke())
					break;
			}
			return this;
		}

		/// <summary>
		/// Привязывает список игроков к ридеру. Это нужно чтобы при чтении не нужно было указывать список игроков.
		/// </summary>
		public StrokesReader BindPlayers(List<PlayerParsedData> players)
		{
			Players = players;
			// сортируем по убыванию длины
			PlayersSorted = players.Select(x => x).ToList();
			// Longest nicknames are tried first so a nickname that is a prefix of another (e.g.
			// "Bob" and "Bobby") cannot claim a line that belongs to the longer one.
			PlayersSorted.SortBy(x => -x.Nickname.Length);

			return this;
		}

		/// <summary>
		/// Выдаёт следующую строчку, начинающуюся с ника игрока. Если в строчке не ник, а, например, SeatNumber, нужно испольовать IEnumerable<StringReader> StartedWith(String).
		/// </summary>
		public PlayerStrokeReader NextPlayerStroke()
		{
			while (ReadStroke())
			{
				var playerData = ReadPlayer();

				if (playerData != null)
					return new PlayerStrokeReader(playerData, Current.Skip(playerData.Nickname.Length));
			}

			return null;
		}

		/// <summary>
		/// Выдаёт строки с игроками до конца.
		/// </summary>
		public IEnumerable<PlayerStrokeReader> PlayersStrokesUntilEnd()
		{
			return PlayersStrokesUntil(x => false);
		}

		/// <summary>
		/// Выдаёт строки с игроками, начиная с текущей, до тех пор, пока не встретится строка по условию toBreak.
		/// </summary>
		public IEnumerable<PlayerStrokeReader> PlayersStrokesUntil(Func<StringReader, bool> toBreak)
		{
			// toBreak is tested on the current line before it is read, so the line that stops the
			// loop is neither yielded nor passed.
			while (!toBreak(Current))
			{
				var playerData = ReadPlayer();

				if (playerData != null)
					yield return new PlayerStrokeReader(playerData, Current.Skip(playerData.Nickname.Length));

				// Advancing after each line leaves the reader on the stopping line, ready for the
				// next section.
				if (!ReadStroke())
					break;
			}
		}

		/// <summary>
		/// Выдаёт все строки, начиная с текущей, до конца.
		/// </summary>
		public IEnumerable<StringReader> NextStrokesUntilEnd()
		{
			do
			{
				if (HasCurrentStroke)
					yield return Current;
			} while (ReadStroke());
		}

		/// <summary>
		/// Выдаёт строки, начиная с текущей, до тех пор, пока не встретится строка по условию toBreak.
		/// </summary>
		public IEnumerable<StringReader> NextStrokesUntil(Func<StringReader, bool> toBreak)
		{
			do
			{
				if (toBreak(Current))
					yield break;

				if (HasCurrentStroke)
					yield return Current;
			} while (ReadStroke());
		}

		/// <summary>
		/// Выдаёт строки с действиями игроков до конца. При этом любые строки без игроков пропускаются.
		/// </summary>
		public IEnumerable<ActionStrokeReader> ActionStrokesUntilEnd()
		{
			return ActionStrokesUntil(x => false);
		}

		/// <summary>
		/// Выдаёт строки с игроками, до тех пор, пока не встретится строка по условию toBreak.
		/// </summary>
		public IEnumerable<ActionStrokeReader> ActionStrokesUntil(Func<StringReader, bool> toBreak)
		{
			while (!toBreak(Current))
			{
				var playerData = ReadPlayer();

				if (playerData != null)
					yield return new ActionStrokeReader(playerData, Current.Skip(playerData.Nickname.Length));

				if (!ReadStroke())
					break;
			}
		}

		public StrokesReader ReadToEnd()
		{
			while (ReadStroke());

			return this;
		}

		/// <summary>
		/// Переходит на следующую строку, предварительно проверяя триггеры.
		/// Возвращает false, если строки закончились.
		/// </summary>
		public bool ReadStroke()
		{
			if (!HasCurrentStroke)
				return false;

			//Удаляем сработавшие триггеры
			Triggers.RemoveAll(x => x.Check());
			currentStrokeId++;

			// The index may now equal the line count, so HasCurrentStroke turns false and
			// CurrentStroke would throw.
			if (!HasCurrentStroke)
				return false;

			// Current is rebuilt only while a line exists; past the end it keeps the last line's
			// reader, so code that reads Current after a false return still sees that last line.
			Current = new StringReader(CurrentStroke, HandParseResult);

			return true;
		}

		/// <summary>
		/// Считывает игрока, с ника которого начинается текущая строка.
		/// </summary>
		public virtual PlayerParsedData ReadPlayer()
		{
			// Needs BindPlayers first; PlayersSorted stays null until then.
			return PlayersSorted.FirstOrDefault(a => Current.Next(a.Nickname));
		}

		/// <summary>
		/// Указанный триггер запускается, если строка начинается с заданной последовательности
		/// </summary>
		public StrokesReader OnStartsWith(string s, Action<StrokesReader> action)
		{
			// The condition is evaluated when the reader leaves a line, against that line.
			Triggers.Add(new ParseTrigger(() => CurrentStroke.StartsWith(s), () => action(this)));
			return this;
		}

		public void RemoveSitoutedPlayers()
		{
			// ToList copies the matches first so removing from Players does not disturb the
			// enumeration; a null IsSittingOut counts as not sitting out.
			Players.Where(x => x.IsSittingOut ?? false).ToList().ForEach(a =>
			{
				Players.Remove(a);
				PlayersSorted.Remove(a);
			});
		}
	}
}
