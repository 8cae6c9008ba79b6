/*
 * Defines the event payloads sent when a color spec is added, removed or replaced. Each payload
 * keeps the affected spec in the base class, and the replaced payload also keeps the spec that
 * took its place. All properties have private setters and are assigned only in constructors.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public abstract class ColorSpecEventPayloadBase
    {
        protected ColorSpecEventPayloadBase(IColorSpec colorSpec)
        {
            ColorSpec = colorSpec;
        }

        public IColorSpec ColorSpec { get; private set; }
    }

    [IsImmutable]
    public class ColorSpecAddedEventPayload : ColorSpecEventPayloadBase
    {
        public ColorSpecAddedEventPayload(IColorSpec colorSpec)
            : base(colorSpec)
        {
            
        }
    }

    [IsImmutable]
    public class ColorSpecRemovedEventPayload : ColorSpecEventPayloadBase
    {
        public ColorSpecRemovedEventPayload(IColorSpec colorSpec)
            : base(colorSpec)
        {
            
        }
    }

    [IsImmutable]
    public class ColorSpecReplacedEventPayload : ColorSpecEventPayloadBase
    {
        public ColorSpecReplacedEventPayload(IColorSpec colorSpec, IColorSpec replacedWithColorSpec)
            : base(colorSpec)
        {
            ReplacedWithColorSpec = replacedWithColorSpec;
        }

        /// <summary>
        /// The spec that now stands where ColorSpec was; the base ColorSpec holds the one that was
        /// replaced.
        /// </summary>
        public IColorSpec ReplacedWithColorSpec { get; private set; }
    }
}
