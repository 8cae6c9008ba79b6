/*
 * Mostly read-only view model for one Color: text values for the color and its bridged value,
 * notes, tags, measurement data, layout and visibility flags, and two commands.
 */
using System.Windows.Input;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
    public interface IColorInfoViewModel
    {
        // Commands:
        ICommand ChangeSelectedColorCommand { get; }
        ICommand PlayAudioTagCommand { get; }

        // Properties:
        Color Color { get; }
        /// <summary>
        /// Name is the only property here with a setter; IsNameReadOnly comes right after it.
        /// </summary>
        string Name { get; set; }
        bool IsNameReadOnly { get; }
        string Category { get; }
        bool AreValueLabelsEnabled { get; }
        string Lab { get; }
        string Srgb { get; }
        string Html { get; }
        string BridgedValueDescription { get; }
        string BridgedValue { get; }
        double GridColorCornerRadius { get; }
        bool DrawOnlyBridgedColor { get; }
        bool IsPlayAudioTagButtonVisible { get; }
        bool IsPlayAudioTagButtonEnabled { get; }
        string MeasurementDate { get; }
        bool HasMeasurementDate { get; }
        /// <summary>
        /// The measurement image comes as a raw byte array, not as a decoded image.
        /// </summary>
        byte[] MeasurementImageData { get; }
        bool HasMeasurementImageData { get; }
        bool DisplayColorValuesInSeparateColumn { get; }
        string TinyNote { get; }
        string LargeNote { get; }
        string TextTag { get; }
        bool HasTextTag { get; }
    }
}
