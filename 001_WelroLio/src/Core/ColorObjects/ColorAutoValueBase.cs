using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// This class is meant to be the root base class of all specialized AutoColor types. Please note that
    /// AutoColor.cs (the actual class used within colors) may look the same, but it is *not* in the same
    /// hierarchy as the other colors.
    /// </summary>
    [Serializable]
	public abstract class ColorAutoValueBase : ColorBase, IColorAutoValueBase, INotifyPropertyChanged
	{
        [NonSerialized]
        private IColorValueAutoProvider _autoColorValues;

        protected override void GenerateColorValues()
		{
			base.GenerateColorValues();
			GenerateAutoColorValues();
		}

	    [OnDeserialized]
	    private void SetDeserializationDefaults(StreamingContext sc) 
        {
			GenerateAutoColorValues();
	    }

		public IColorValueAutoProvider AutoColorValues
		{
			get { return _autoColorValues; }
		}

		public SolidColorBrush DrawBrush
		{
			get
			{
				return !HasColorValues ? null : AutoColorValues.DisplayRgb.DrawBrush;
			}
		}

		private void GenerateAutoColorValues()
		{
			if (_autoColorValues != null)
				_autoColorValues.PropertyChanged -= OnAutoColorValuesChanged;

			// The auto provider is built over the current ColorValues and is not serialized, so it
			// is rebuilt after deserialization. The old provider is unhooked first to avoid double
			// notifications.
			_autoColorValues = InjectionContainerHolder.GetInstanceWith<IColorValueAutoProvider, IColorValueDictionary>(ColorValues);
			_autoColorValues.PropertyChanged += OnAutoColorValuesChanged;
		}

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected virtual void OnAutoColorValuesChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only DisplayRgb changes are passed on, raised as an AutoColorValues change so
			// bindings such as DrawBrush refresh.
			if (e.PropertyName == "DisplayRgb")
				NotifyPropertyChanged("AutoColorValues");
		}

		public Centroid Centroid
		{
			// Null when no D50 Lab value exists or can be generated; CentroidNumber is then 0.
			get { return !AutoColorValues.HasD50LabOrCanGenerate ? null : AutoColorValues.D50Lab.Centroid; }
		}

		public bool HasCentroid
		{
			get { return (Centroid != null); }
		}

		public virtual int CentroidNumber
		{
			get
			{
				return HasCentroid ? Centroid.CentroidNumber : 0;
			}
		}
	}
}
