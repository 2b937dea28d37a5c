namespace ZenreVex.Common
{
	/// <summary>
	/// The parameterless constructor leaves Source and Clon at default(T), to be set later through
	/// the public fields.
	/// </summary>
	public class MultiEntityClonedEventArgs<T>
	{
		/// <summary>
		/// Источник.
		/// </summary>
		public T Source;

		/// <summary>
		/// Клон.
		/// </summary>
		public T Clon;

		/// <summary>
		/// Конструктор.
		/// </summary>
		public MultiEntityClonedEventArgs() {}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="source">Источник.</param>
		/// <param name="clon">Клон.</param>
		public MultiEntityClonedEventArgs(T source, T clon)
		{
			Source = source;
			Clon = clon;
		}
	}
}
