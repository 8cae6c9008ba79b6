/*
 * Picks the painter type matching the app's ColorDisplayStyle, resolves it from the injection
 * container on first use and keeps that instance.
 */
using System;
using WelroLio.Core.Config;

namespace WelroLio.UI.Controls
{
    [InjectedSingleton]
    public class ColorPainterSelector : IColorPainterSelector
    {
        private readonly IAppLevelModel _appLevelModel;
        private IColorPainter _colorPainter;

        public ColorPainterSelector(IAppLevelModel appLevelModel)
        {
            _appLevelModel = appLevelModel;
        }

        public IColorPainter ColorPainter
        {
            // Resolved once, so later reads return the cached painter even if ColorDisplayStyle
            // changes.
            get { return _colorPainter ?? (_colorPainter = (IColorPainter)InjectionContainerHolder.GetInstance(GetTypeByStyle())); }
        }

        private Type GetTypeByStyle()
        {
            switch (_appLevelModel.ColorDisplayStyle)
            {
                case ColorPainterStyles.Standard:
                    return typeof(ColorPainterStandard);
                case ColorPainterStyles.Zenvira:
                    return typeof(ColorPainterZenvira);
                default:
                    // Any style other than the two handled throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
