namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// An enum wrapper class to turn each enum into a distinct NamedItem class. Helpful when you want to bind to instances of
    /// a disparate collection of enumerations.
    /// </summary>
    public class EnumNamedItem<T> : GenericNamedItem
    {
        public EnumNamedItem(T value, string name)
        {
            Value = value;
            Name = name;
            
            // Every wrapped enum value starts available; nothing in this class ever clears the
            // flag.
            IsAvailable = true;
        }

        public T Value { get; private set; }
    }
}
