/*
 * Settings for one slider in the color editor. Only CurrentValue raises a change notification, so
 * changes to the range, step, label or format after binding are not observed by bindings.
 */
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Models;

namespace WelroLio.UI.Dialogs
{
   public class EditColorSlider : ViewModelBase, IEditColorSlider
   {
       private double _currentValue;

       public string Label { get; set; }

       public double MinValue { get; set; }

       public double MaxValue { get; set; }

       public double MinimumChange { get; set; }

       public double CurrentValue
       {
           get { return _currentValue; }
           set
           {
               _currentValue = value;
               NotifyPropertyChanged("CurrentValue");
           }
       }

       public string CurrentValueFormatMask { get; set; }
   }
}
