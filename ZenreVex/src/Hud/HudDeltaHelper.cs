using System;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Методы, которые при любых построениях координат HUD-а относительно углов (HUD стола или HUD пульта реплейера) для получения
    /// окончательных координат, достаточно применения одних и тех же методов
    /// </summary>
    public class HudDeltaHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetPosition(HudDeltaParams pars, Size tableWindowAreSize, Size hudAreaGap)
        {
            // Origin is a fraction of the table area, scaled to pixels and shifted by the gap, so
            // with no saved offset the point sits on the table corner plus the gap.
            Point boardAreaPoint = HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize) // начало координат (см. HudOriginsProviter.PointOrigins)
                .Scale(tableWindowAreSize.Width, tableWindowAreSize.Height) // дельта попапа в пикселах относительно угла стола
                .Shift(hudAreaGap.Width, hudAreaGap.Height); // плюс дельта области со всеми HUD-ами (сейчас что называется защитная зона HUD)                

            // Saved offsets are fractions of the table size; 0.1 on a 800-wide table moves the
            // point 80 pixels.
            Point delta = ConfigHudDeltas.I.GetDelta(pars); // дельта в процентах
            boardAreaPoint = boardAreaPoint.Shift(delta.X * tableWindowAreSize.Width, delta.Y * tableWindowAreSize.Height);

            // An offset that pushes the point outside the table-plus-gap area is treated as
            // invalid and dropped for every entry matching these parameters.
            if (!IsInVisibleArea(boardAreaPoint, tableWindowAreSize, hudAreaGap))
            {
                // были более старые варианты HUD, когда хранили дельты в абслютных величинах, а не в процентах
                // удаляем их
                ConfigHudDeltas.I.HudUserDeltas.RemoveAll(x => x.Hits(pars));
                // Saving here writes the removal to the config on every call that finds an
                // out-of-area offset, so it is not applied again.
                ConfigHudDeltas.I.Save();

                // отображаем HUD без учета дельт
                return HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize) // начало координат (см. HudOriginsProviter.PointOrigins)
                    .Scale(tableWindowAreSize.Width, tableWindowAreSize.Height) // дельта попапа в пикселах относительно угла стола
                    .Shift(hudAreaGap.Width, hudAreaGap.Height); // плюс дельта области со всеми HUD-ами (сейчас что называется защитная зона HUD)                
            }

            // Reached only when the shifted point lies within the full area, edges included.
            return boardAreaPoint;
        }

        /// <summary>
        /// Находится ли значение в видимой зоне?
        /// </summary>
        /// <param name="point">Координаты тестируемой точки, относительно верхнего левого угла HUD_а, на его "диагонали":</param>
        /// <param name="tableWindowAreaSize">Размер области только таблицы (?)</param>
        /// <param name="hudAreaGap">Размер защитной зоны</param>
        /// <returns>Лежит ли точка в зоне видимости</returns>
        /// <remarks>В нормальном состоянии (без смещений) - координата (hudAreaGap.Width; hudAreaGap.Height) - лежит на угле стола</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInVisibleArea(Point point, Size tableWindowAreaSize, Size hudAreaGap)
        {
            // The test uses the whole area including both gaps, so a point may sit inside a gap
            // and still count as visible.
            Size size = GetHudAreaSize(tableWindowAreaSize, hudAreaGap); // Полный размер области с hud (и со стороной таблицей и со всем остальным)

            // Bounds are inclusive: a point exactly on the far edge still counts as visible.
            return 0 <= point.X && point.X <= size.Width && 0 <= point.Y && point.Y <= size.Height;
        }

        /// <summary>
        /// Получаем полный размер с hud (и со стороной таблицей и со всем остальным)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetHudAreaSize(Size tableWindowAreaSize, Size hudAreaGap)
        {
            // см GetPosition - область hud-а включает в себя область стола и по 2 дополнительные зазора по ширине и высоте
            return new Size(tableWindowAreaSize.Width + 2 * hudAreaGap.Width, tableWindowAreaSize.Height + 2 * hudAreaGap.Height);
        }

        /// <summary>
        /// Returns the shift needed to clamp a point into the area; a point already inside gives
        /// (0, 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetDeltaToHitVisibleArea(Point position, Size hudAreaSize)
        {
            // With a width of 1000, X = 1200 clamps to 1000 and X = -30 clamps to 0, giving deltas
            // of -200 and 30.
            var point = new Point(Math.Max(0, Math.Min(position.X, hudAreaSize.Width)), Math.Max(0, Math.Min(position.Y, hudAreaSize.Height)));

            return new Point(point.X - position.X, point.Y - position.Y);
        }
    }
}
