/*
 * Holds one arbitrary object in the BindingTarget dependency property of a Freezable, so a binding
 * can set the value and anything that references the instance can read it.
 */
using System;
using System.Windows;

namespace WelroLio.UI.Converters
{
    public class DataResource : Freezable
    {
        public DataResource()
        {
        }

        public static readonly DependencyProperty BindingTargetProperty =
            DependencyProperty.Register("BindingTarget", typeof(object),
            typeof(DataResource), new UIPropertyMetadata(null));

        public object BindingTarget
        {
            get { return GetValue(BindingTargetProperty); }
            set { SetValue(BindingTargetProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            // Uses the runtime type, so subclasses are created as themselves; this needs a public
            // parameterless constructor.
            return (Freezable)Activator.CreateInstance(GetType());
        }

        protected sealed override void CloneCore(Freezable sourceFreezable)
        {
            base.CloneCore(sourceFreezable);
        }
    }
}
