using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    public class PsdStatMapHelper
    {
        #region
        private const int HeaderSize = 20;
        #endregion

        public static byte[] GetMapBytes(PlayersStatisticsData psd)
        {
            using (var memStream = new MemoryStream())
            {
                WriteMap(psd, memStream);
                return memStream.ToArray();
            }
        }

        public static void WriteMap(PlayersStatisticsData psd, Stream stream)
        {
            // Запоминаем в какой позиции мы находимся
            int headerPos = (int)stream.Position;

            // Формирование массива запоминаемых данных
            int headerLength = 8 + 12 * psd.GameTypeDatas.Count;
            // Header layout is two ints (total header length in bytes, total data length) followed
            // by one triple per game type: id, absolute stream offset of its records, byte length
            // of its records. With 3 game types that is 8 + 12*3 = 44 bytes, i.e. 11 ints.
            int[] headerInts = new int[headerLength / sizeof(int)];
            headerInts[0] = headerLength;

            // Резервируем место под заголовок
            stream.Seek(headerLength, SeekOrigin.Current);

            // Длина общих данных
            int commonDataLength = 0;

            int safeHeaderInt = 0;
            int commonLength;

            foreach (var gameTypeStat in psd.GameTypeDatas)
            {
                var gameType = gameTypeStat.Key;
                var data = gameTypeStat.Value;

                commonLength = 0;

                headerInts[2 + safeHeaderInt * 3] = gameType;

                // запоминаем позицию игрового типа
                headerInts[2 + safeHeaderInt * 3 + 1] = (int)stream.Position;

                // перебираем индексы фильтров
                // формируем данные
                List<Tuple<ushort, StatData>> listData = data.FiltersData.Select(x => new Tuple<ushort, StatData>(x.Key, x.Value)).ToList();
                // Records must be ascending by filter id because ReadStatData finds them by binary
                // search; unsorted output would make lookups miss existing filters.
                listData.SortBy(x => x.Item1);

                foreach (var stat in listData)
                {
                    // Each record is 20 bytes (HeaderSize): 2 for the filter id, 4+4 for Cases and
                    // Opportunities, then five 2-byte counters. The read side decodes the same
                    // offsets, so field order and widths must change on both sides together.
                    stream.Write(BitConverter.GetBytes(stat.Item1), 0, 2);
                    stream.Write(BitConverter.GetBytes(stat.Item2.Cases), 0, 4);
                    stream.Write(BitConverter.GetBytes(stat.Item2.Opportunities), 0, 4);
                    stream.Write(BitConverter.GetBytes(stat.Item2.VsHeroCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(stat.Item2.VsHeroOpps), 0, 2);
                    stream.Write(BitConverter.GetBytes(stat.Item2.WonHandCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(stat.Item2.WentToSdCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(stat.Item2.WonHandAtSdCases), 0, 2);

                    commonDataLength += HeaderSize;
                    commonLength += HeaderSize;
                }

                // Per-game-type byte length, so the reader can count records as length / 20.
                headerInts[2 + safeHeaderInt * 3 + 2] = commonLength;
                safeHeaderInt++;
            }

            // записываем длину общих данных
            headerInts[1] = commonDataLength;

            // формируем и записываем заголовок
            stream.Seek(headerPos, SeekOrigin.Begin);
            // Header is written last because data offsets are only known after the records are
            // written; the stream must be seekable.
            byte[] headerData = headerInts.SelectMany(BitConverter.GetBytes).ToArray();
            stream.Write(headerData, 0, headerData.Length);
        }

        /// <summary>
        /// Чтение карты в словарь
        /// </summary>
        /// <param name="stream">Поток - ссылка на данные</param>
        /// <param name="gameTypeId">ID игрового типа данных, которые ключаем в словарь</param>
        /// <param name="filtersShortIds">Данные по каким фильтрам считываем</param>
        /// <returns>Словарь, его ключом является shortId фильтра, StatData данные общей статистики по фильтру</returns>
        public static Dictionary<ushort, StatData> ReadMap(Stream stream, int gameTypeId, List<ushort> filtersShortIds)
        {
            int headerLength = stream.ReadInt();
            // A header of only the two leading ints means no game types were written, so there is
            // nothing to look up.
            if (headerLength <= 2 * sizeof(int))
            {
                return null;
            }

            // ID игрового типа - ссылка на данные
            int pointerOffset = -1;
            // Длина данных
            int dataLength = 0;

            // Пропускаем длину общих данных
            stream.Seek(sizeof(int), SeekOrigin.Current);

            // Steps through the per-game-type triples, 12 bytes each; a non-matching entry skips
            // its offset and length ints.
            for (int i = 0; i < headerLength - 2 * sizeof(int); i += 3 * sizeof(int))
            {
                var currentGameType = stream.ReadInt();
                if (gameTypeId == currentGameType)
                {
                    // Запомнили указатель на данные
                    pointerOffset = stream.ReadInt();
                    // The offset is an absolute stream position recorded by WriteMap, so the map
                    // must be read from the same stream origin it was written to.
                    dataLength = stream.ReadInt();
                    break;
                }

                // Ищем следующий игровой тип
                stream.Seek(2 * sizeof(int), SeekOrigin.Current);
            }

            // Данных нет по нашему игровому типу
            if (pointerOffset == -1)
            {
                return null;
            }

            Dictionary<ushort, StatData> resData = new Dictionary<ushort, StatData>();
            // Distinct prevents Dictionary.Add from throwing on repeated filter ids; ids with no
            // record are left out rather than mapped to null.
            foreach (var filtersShortId in filtersShortIds.Distinct())
            {
                StatData statData = ReadStatData(filtersShortId, stream, pointerOffset, dataLength);
                if (statData != null)
                {
                    resData.Add(filtersShortId, statData);
                }
            }

            return resData;
        }

        private static StatData ReadStatData(ushort id, Stream stream, int pointerOffset, int dataLength)
        {
            int lowerBound = 0;
            // Index of the last record; for dataLength 60 there are 3 records, indices 0..2. For
            // zero length the bound is -1 and the loop never runs.
            int upperBounder = dataLength / HeaderSize - 1;

            stream.Seek(pointerOffset, SeekOrigin.Begin);

            // Бинарным поиском ищем фильтр с нужным id
            while (lowerBound <= upperBounder)
            {
                // выбор нового элемента
                int selectedStreamPosition = (lowerBound + upperBounder) / 2;

                ushort currentFilterId = ReadFilterId(selectedStreamPosition, pointerOffset, stream);

                if (id == currentFilterId)
                {
                    return ReadStatData(selectedStreamPosition, pointerOffset, stream);
                }

                if (id < currentFilterId)
                {
                    upperBounder = selectedStreamPosition - 1;
                }
                else
                {
                    lowerBound = selectedStreamPosition + 1;
                }
            }

            // фильтра нет
            return null;
        }

        /// <summary>
        /// Чтение shortid фильтра из потока по позиции статистики.
        /// </summary>
        private static ushort ReadFilterId(int pos, int pointerOffset, Stream stream)
        {
            stream.Seek(pointerOffset + pos * HeaderSize, SeekOrigin.Begin);
            return stream.ReadUshort();
        }

        /// <summary>
        /// Чтение статистистических данных из потока по shortid фильтра.
        /// </summary>
        /// <param name="pos">Позиция статистики при условии, что длина блока в байтах 20</param>
        /// <param name="pointerOffset">Смещение в потоке</param>
        /// <param name="stream">Поток - ссылка на данные</param>
        /// <returns>Статистические данные</returns>
        private static StatData ReadStatData(int pos, int pointerOffset, Stream stream)
        {
            // Skips the 2-byte filter id so the 18 bytes read are exactly the statistic fields.
            int offset = pointerOffset + pos * HeaderSize + 2;

            stream.Seek(offset, SeekOrigin.Begin);

            byte[] data = new byte[18];
            stream.Read(data, 0, 18);

            return new StatData
            {
                Cases = BitConverter.ToInt32(data, 0),
                Opportunities = BitConverter.ToInt32(data, 4),
                VsHeroCases = BitConverter.ToUInt16(data, 8),
                VsHeroOpps = BitConverter.ToUInt16(data, 10),
                WonHandCases = BitConverter.ToUInt16(data, 12),
                WentToSdCases = BitConverter.ToUInt16(data, 14),
                WonHandAtSdCases = BitConverter.ToUInt16(data, 16)
            };
        }
    }
}
