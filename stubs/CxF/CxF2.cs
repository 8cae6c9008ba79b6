// Stand-in for the generated CxF2 model (com.colorexchangeformat.v2): only what the CxF2 converters
// call. See Lmx.cs for how each object maps onto the XML.
using System.Linq;
using System.Xml.Linq;
using com.colorexchangeformat.lmx;

namespace com.colorexchangeformat.v2
{
    public enum elmx_error
    {
        LMX_ok = 0,
        LMX_file_error,
        LMX_not_well_formed,
        LMX_unexpected_element,
        LMX_bad_value,
    }

    public class c_datetime : c_datetime_base
    {
    }

    public abstract class Node : LmxNode
    {
        protected Node(string name) : base(name)
        {
        }

        protected override XNamespace Ns
        {
            get { return XNamespace.None; }
        }

        protected const elmx_error Ok = elmx_error.LMX_ok;

        protected elmx_error AppendDate(c_datetime date)
        {
            AppendText("ChangeHistory", date);
            return Ok;
        }
    }

    public class CxF : LmxDocument
    {
        public CxF() : base("CxF")
        {
        }

        protected override XNamespace Ns
        {
            get { return XNamespace.None; }
        }

        private static elmx_error ToError(LoadResult result)
        {
            switch (result)
            {
                case LoadResult.Ok: return elmx_error.LMX_ok;
                case LoadResult.FileError: return elmx_error.LMX_file_error;
                case LoadResult.NotWellFormed: return elmx_error.LMX_not_well_formed;
                case LoadResult.UnexpectedElement: return elmx_error.LMX_unexpected_element;
                default: return elmx_error.LMX_bad_value;
            }
        }

        public elmx_error loadFile(string path) { return ToError(LoadFileCore(path)); }
        public elmx_error unmarshal(string xml, uint length) { return ToError(LoadStringCore(xml == null ? null : xml.Substring(0, (int)System.Math.Min(length, (uint)xml.Length)))); }
        public elmx_error writeFile(string path) { return SaveFileCore(path) ? elmx_error.LMX_ok : elmx_error.LMX_file_error; }
        public c_xml_writer writeString() { return new c_xml_writer(SaveStringCore()); }

        public elmx_error assign_Preamble(Preamble preamble) { Assign("Preamble", preamble); return elmx_error.LMX_ok; }
        public uint size_Palette() { return Count("Palette"); }
        public PaletteType get_Palette(uint index) { return Item<PaletteType>("Palette", index); }
        public elmx_error append_Palette() { AppendNew("Palette"); return elmx_error.LMX_ok; }
        public PaletteType back_Palette() { return Last<PaletteType>("Palette"); }
    }

    public class c_xml_writer
    {
        private readonly string _xml;
        public c_xml_writer(string xml) { _xml = xml; }
        public string getXmlDocument() { return _xml; }
    }

    public class Preamble : Node
    {
        public Preamble() : base("Preamble") { }
        protected override string[] Required { get { return new[] { "Header" }; } }
        public void assign_Header(Header header) { Assign("Header", header); }
    }

    public class Header : Node
    {
        public Header() : base("Header") { }
        protected override string[] Required { get { return new[] { "Creator" }; } }
        public elmx_error set_Creator(string value) { SetText("Creator", value); return Ok; }
        public elmx_error set_CreatorVersion(string value) { SetText("CreatorVersion", value); return Ok; }
        public elmx_error set_Purpose(string value) { SetText("Purpose", value); return Ok; }
        public elmx_error append_ChangeHistory(c_datetime date) { return AppendDate(date); }
    }

    public abstract class PaletteType_set : Node
    {
        protected PaletteType_set(string name) : base(name) { }
        public elmx_error set_PaletteName(string value) { SetAttr("PaletteName", value); return Ok; }
        public elmx_error set_UniqueID(string value) { SetAttr("UniqueID", value); return Ok; }
    }

    public class PaletteType : PaletteType_set
    {
        public PaletteType() : base("Palette") { }
        protected override string[] Required { get { return new[] { "PaletteName" }; } }
        public string PaletteName { get { return Attr("PaletteName"); } }
        public string UniqueID { get { return Attr("UniqueID"); } }
        public bool isset_UniqueID() { return Has("UniqueID"); }
        public elmx_error append_ChangeHistory(c_datetime date) { return AppendDate(date); }
        public uint size_ChangeHistory() { return Count("ChangeHistory"); }
        public c_datetime get_ChangeHistory(uint index) { return c_datetime_base.FromText<c_datetime>(TextAt("ChangeHistory", index)); }
        public uint size_CustomAttribute() { return Count("CustomAttribute"); }
        public CustomAttributeType get_CustomAttribute(uint index) { return Item<CustomAttributeType>("CustomAttribute", index); }
        public elmx_error append_CustomAttribute() { AppendNew("CustomAttribute"); return Ok; }
        public CustomAttributeType back_CustomAttribute() { return Last<CustomAttributeType>("CustomAttribute"); }
        public void delete_CustomAttribute(uint index) { Delete("CustomAttribute", index); }
        public uint size_ColorSet() { return Count("ColorSet"); }
        public ColorSetType get_ColorSet(uint index) { return Item<ColorSetType>("ColorSet", index); }
        public elmx_error append_ColorSet() { AppendNew("ColorSet"); return Ok; }
        public ColorSetType back_ColorSet() { return Last<ColorSetType>("ColorSet"); }
    }

    public abstract class CustomAttributeType_set : Node
    {
        protected CustomAttributeType_set(string name) : base(name) { }
        public elmx_error set_Name(string value) { SetAttr("Name", value); return Ok; }
    }

    public class CustomAttributeType : CustomAttributeType_set
    {
        public CustomAttributeType() : base("CustomAttribute") { }
        protected override string[] Required { get { return new[] { "Name" }; } }
        public string Name { get { return Attr("Name"); } }
        public CustomAttributeType_ValueChoice ValueChoice { get { return Wrap<CustomAttributeType_ValueChoice>(E); } }
        public void assign_ValueChoice(CustomAttributeType_ValueChoice choice) { AssignChoice(CustomAttributeType_ValueChoice.Alternatives, choice); }
    }

    /// <summary>A choice of StringValue, IntegerValue or DoubleValue, held in the owning element.</summary>
    public abstract class CustomAttributeType_ValueChoice_set : Node
    {
        protected CustomAttributeType_ValueChoice_set(string name) : base(name) { }
        public elmx_error set_StringValue(string value) { ChooseText(CustomAttributeType_ValueChoice.Alternatives, "StringValue", value); return Ok; }
        public elmx_error set_IntegerValue(int value) { ChooseText(CustomAttributeType_ValueChoice.Alternatives, "IntegerValue", value); return Ok; }
        public elmx_error set_DoubleValue(double value) { ChooseText(CustomAttributeType_ValueChoice.Alternatives, "DoubleValue", value); return Ok; }
    }

    public class CustomAttributeType_ValueChoice : CustomAttributeType_ValueChoice_set
    {
        internal static readonly string[] Alternatives = { "StringValue", "IntegerValue", "DoubleValue" };
        public CustomAttributeType_ValueChoice() : base("ValueChoice") { }
        public string StringValue { get { return Text("StringValue"); } }
        public int IntegerValue { get { var text = Text("IntegerValue"); return text == null ? 0 : System.Xml.XmlConvert.ToInt32(text.Trim()); } }
        public double DoubleValue { get { return ToDouble(Text("DoubleValue")); } }
    }

    public class ColorSetType : Node
    {
        public ColorSetType() : base("ColorSet") { }
        public elmx_error set_ColorSetName(string value) { SetAttr("ColorSetName", value); return Ok; }
        public elmx_error append_ChangeHistory(c_datetime date) { return AppendDate(date); }
        public bool isset_CollectionColorSpaceSpecification() { return Has("CollectionColorSpaceSpecification"); }
        public CollectionColorSpaceSpecificationType CollectionColorSpaceSpecification { get { return Child<CollectionColorSpaceSpecificationType>("CollectionColorSpaceSpecification"); } }
        public void assign_CollectionColorSpaceSpecification(CollectionColorSpaceSpecificationType value) { Assign("CollectionColorSpaceSpecification", value); }
        public uint size_Color() { return Count("Color"); }
        public ColorType get_Color(uint index) { return Item<ColorType>("Color", index); }
        public elmx_error append_Color() { AppendNew("Color"); return Ok; }
        public ColorType back_Color() { return Last<ColorType>("Color"); }
    }

    public class CollectionColorSpaceSpecificationType : Node
    {
        public CollectionColorSpaceSpecificationType() : base("CollectionColorSpaceSpecification") { }
        public bool isset_ColorSpaceSpecificationSpectrumTristimulus() { return Has("ColorSpaceSpecificationSpectrumTristimulus"); }
        public ColorSpaceSpecificationSpectrumTristimulus ColorSpaceSpecificationSpectrumTristimulus { get { return Child<ColorSpaceSpecificationSpectrumTristimulus>("ColorSpaceSpecificationSpectrumTristimulus"); } }
        public void assign_ColorSpaceSpecificationSpectrumTristimulus(ColorSpaceSpecificationSpectrumTristimulus value) { Assign("ColorSpaceSpecificationSpectrumTristimulus", value); }
        public bool isset_ColorSpaceSpecificationSpectrumSpectral() { return Has("ColorSpaceSpecificationSpectrumSpectral"); }
        public ColorSpaceSpecificationSpectrumSpectral ColorSpaceSpecificationSpectrumSpectral { get { return Child<ColorSpaceSpecificationSpectrumSpectral>("ColorSpaceSpecificationSpectrumSpectral"); } }
        public void assign_ColorSpaceSpecificationSpectrumSpectral(ColorSpaceSpecificationSpectrumSpectral value) { Assign("ColorSpaceSpecificationSpectrumSpectral", value); }
        public bool isset_ColorSpaceSpecificationSpectrumGeneric() { return Has("ColorSpaceSpecificationSpectrumGeneric"); }
        public void assign_ColorSpaceSpecificationSpectrumGeneric(ColorSpaceSpecificationSpectrumGeneric value) { Assign("ColorSpaceSpecificationSpectrumGeneric", value); }
    }

    public abstract class ColorType_set : Node
    {
        protected ColorType_set(string name) : base(name) { }
        public elmx_error set_ColorName(string value) { SetAttr("ColorName", value); return Ok; }
        public elmx_error set_UniqueID(string value) { SetAttr("UniqueID", value); return Ok; }
    }

    public class ColorType : ColorType_set
    {
        public ColorType() : base("Color") { }
        protected override string[] Required { get { return new[] { "ColorName" }; } }
        public string ColorName { get { return Attr("ColorName"); } }
        public string UniqueID { get { return Attr("UniqueID"); } }
        public string Comments { get { return Text("Comments"); } }
        public elmx_error append_ChangeHistory(c_datetime date) { return AppendDate(date); }
        public uint size_CustomAttribute() { return Count("CustomAttribute"); }
        public CustomAttributeType get_CustomAttribute(uint index) { return Item<CustomAttributeType>("CustomAttribute", index); }
        public elmx_error append_CustomAttribute() { AppendNew("CustomAttribute"); return Ok; }
        public CustomAttributeType back_CustomAttribute() { return Last<CustomAttributeType>("CustomAttribute"); }

        private System.Collections.Generic.List<XElement> ColorSpaces()
        {
            return E.Elements().Where(x => sg_ColorSpace.Members.Contains(x.Name.LocalName)).ToList();
        }

        public uint size_ColorSpace() { return (uint)ColorSpaces().Count; }
        public sg_ColorSpace get_ColorSpace(uint index) { return Wrap<sg_ColorSpace>(ColorSpaces()[(int)index]); }
        public elmx_error append_ColorSpace() { AppendNew(sg_ColorSpace.Placeholder); return Ok; }
        public sg_ColorSpace back_ColorSpace() { return Wrap<sg_ColorSpace>(ColorSpaces().Last()); }
    }

    /// <summary>The ColorSpace substitution group: the element itself is the chosen colour space.</summary>
    public class sg_ColorSpace : Node
    {
        internal const string Placeholder = "ColorSpace";
        internal static readonly string[] Members =
        {
            Placeholder, "ColorSpaceCIELab", "ColorSpaceCIELCh", "ColorSpaceCMYK", "ColorSpaceGeneric", "ColorSpaceMunsell",
            "ColorSpaceRGB", "ColorSpaceSpectral", "ColorSpaceSRGB", "ColorSpaceAdobeRGB"
        };

        public enum elmx_chosen
        {
            ID_none,
            ID_colorspacelab,
            ID_colorspacelch,
            ID_colorspacecmyk,
            ID_colorspacegeneric,
            ID_colorspacemunsell,
            ID_colorspacergb,
            ID_colorspacespectral,
            ID_colorspacesrgb,
            ID_colorspaceadobergb,
        }

        public sg_ColorSpace() : base(Placeholder) { }
        protected override string[] Required { get { return Members.Skip(1).Contains(E.Name.LocalName) ? new string[0] : new[] { "chosen" }; } }
        public elmx_chosen getchosen() { return (elmx_chosen)System.Math.Max(0, System.Array.IndexOf(Members, E.Name.LocalName)); }

        public ColorSpaceCIELab ColorSpaceCIELab { get { return Wrap<ColorSpaceCIELab>(E); } }
        public ColorSpaceCIELCh ColorSpaceCIELCh { get { return Wrap<ColorSpaceCIELCh>(E); } }
        public ColorSpaceCMYK ColorSpaceCMYK { get { return Wrap<ColorSpaceCMYK>(E); } }
        public ColorSpaceGeneric ColorSpaceGeneric { get { return Wrap<ColorSpaceGeneric>(E); } }
        public ColorSpaceMunsell ColorSpaceMunsell { get { return Wrap<ColorSpaceMunsell>(E); } }
        public ColorSpaceRGB ColorSpaceRGB { get { return Wrap<ColorSpaceRGB>(E); } }
        public ColorSpaceSpectral ColorSpaceSpectral { get { return Wrap<ColorSpaceSpectral>(E); } }
        public ColorSpaceSRGB ColorSpaceSRGB { get { return Wrap<ColorSpaceSRGB>(E); } }

        public void assign_ColorSpaceCIELab(ColorSpaceCIELab value) { Become(value); }
        public void assign_ColorSpaceCIELCh(ColorSpaceCIELCh value) { Become(value); }
        public void assign_ColorSpaceCMYK(ColorSpaceCMYK value) { Become(value); }
        public void assign_ColorSpaceGeneric(ColorSpaceGeneric value) { Become(value); }
        public void assign_ColorSpaceMunsell(ColorSpaceMunsell value) { Become(value); }
        public void assign_ColorSpaceRGB(ColorSpaceRGB value) { Become(value); }
        public void assign_ColorSpaceSpectral(ColorSpaceSpectral value) { Become(value); }
        public void assign_ColorSpaceSRGB(ColorSpaceSRGB value) { Become(value); }
        public void assign_ColorSpaceAdobeRGB(ColorSpaceAdobeRGB value) { Become(value); }
    }

    // ---- colour spaces ----
    public abstract class ColorSpaceBase : Node
    {
        protected ColorSpaceBase(string name) : base(name) { }
        public elmx_error append_ChangeHistory(c_datetime date) { return AppendDate(date); }
        protected double Value(string name) { return ToDouble(Text(name)); }
        protected elmx_error SetValue(string name, double value) { SetText(name, value); return Ok; }
    }

    public abstract class TristimulusColorSpaceBase : ColorSpaceBase
    {
        protected TristimulusColorSpaceBase(string name) : base(name) { }
        public ColorSpaceSpecificationSpectrumTristimulus ColorSpaceSpecificationSpectrumTristimulus { get { return Child<ColorSpaceSpecificationSpectrumTristimulus>("ColorSpaceSpecificationSpectrumTristimulus"); } }
        public void assign_ColorSpaceSpecificationSpectrumTristimulus(ColorSpaceSpecificationSpectrumTristimulus value) { Assign("ColorSpaceSpecificationSpectrumTristimulus", value); }
    }

    public abstract class GenericSpecColorSpaceBase : ColorSpaceBase
    {
        protected GenericSpecColorSpaceBase(string name) : base(name) { }
        public void assign_ColorSpaceSpecificationSpectrumGeneric(ColorSpaceSpecificationSpectrumGeneric value) { Assign("ColorSpaceSpecificationSpectrumGeneric", value); }
    }

    public abstract class ColorSpaceCIELabType_set : TristimulusColorSpaceBase
    {
        protected ColorSpaceCIELabType_set(string name) : base(name) { }
        public elmx_error set_L(double value) { return SetValue("L", value); }
        public elmx_error set_A(double value) { return SetValue("A", value); }
        public elmx_error set_B(double value) { return SetValue("B", value); }
    }

    public class ColorSpaceCIELabType : ColorSpaceCIELabType_set
    {
        public ColorSpaceCIELabType() : this("ColorSpaceCIELab") { }
        protected ColorSpaceCIELabType(string name) : base(name) { }
        protected override string[] Required { get { return new[] { "L", "A", "B" }; } }
        public double L { get { return Value("L"); } }
        public double A { get { return Value("A"); } }
        public double B { get { return Value("B"); } }
    }

    public class ColorSpaceCIELab : ColorSpaceCIELabType { }

    public abstract class ColorSpaceCIELChType_set : TristimulusColorSpaceBase
    {
        protected ColorSpaceCIELChType_set(string name) : base(name) { }
        public elmx_error set_L(double value) { return SetValue("L", value); }
        public elmx_error set_C(double value) { return SetValue("C", value); }
        public elmx_error set_H(double value) { return SetValue("H", value); }
    }

    public class ColorSpaceCIELChType : ColorSpaceCIELChType_set
    {
        public ColorSpaceCIELChType() : this("ColorSpaceCIELCh") { }
        protected ColorSpaceCIELChType(string name) : base(name) { }
        protected override string[] Required { get { return new[] { "L", "C", "H" }; } }
        public double L { get { return Value("L"); } }
        public double C { get { return Value("C"); } }
        public double H { get { return Value("H"); } }
    }

    public class ColorSpaceCIELCh : ColorSpaceCIELChType { }

    public abstract class ColorSpaceCMYKType_set : GenericSpecColorSpaceBase
    {
        protected ColorSpaceCMYKType_set(string name) : base(name) { }
        public elmx_error set_Cyan(double value) { return SetValue("Cyan", value); }
        public elmx_error set_Magenta(double value) { return SetValue("Magenta", value); }
        public elmx_error set_Yellow(double value) { return SetValue("Yellow", value); }
        public elmx_error set_Black(double value) { return SetValue("Black", value); }
    }

    public class ColorSpaceCMYKType : ColorSpaceCMYKType_set
    {
        public ColorSpaceCMYKType() : this("ColorSpaceCMYK") { }
        protected ColorSpaceCMYKType(string name) : base(name) { }
        protected override string[] Required { get { return new[] { "Cyan", "Magenta", "Yellow", "Black" }; } }
        public double Cyan { get { return Value("Cyan"); } }
        public double Magenta { get { return Value("Magenta"); } }
        public double Yellow { get { return Value("Yellow"); } }
        public double Black { get { return Value("Black"); } }
    }

    public class ColorSpaceCMYK : ColorSpaceCMYKType { }

    public abstract class RgbColorSpaceBase_set : TristimulusColorSpaceBase
    {
        protected RgbColorSpaceBase_set(string name) : base(name) { }
        public elmx_error set_Red(double value) { return SetValue("Red", value); }
        public elmx_error set_Green(double value) { return SetValue("Green", value); }
        public elmx_error set_Blue(double value) { return SetValue("Blue", value); }
    }

    public abstract class RgbColorSpaceBase : RgbColorSpaceBase_set
    {
        protected RgbColorSpaceBase(string name) : base(name) { }
        protected override string[] Required { get { return new[] { "Red", "Green", "Blue" }; } }
        public double Red { get { return Value("Red"); } }
        public double Green { get { return Value("Green"); } }
        public double Blue { get { return Value("Blue"); } }
    }

    public class ColorSpaceRGBType : RgbColorSpaceBase
    {
        public enum Eenum_ColorDepth { ID_depth1, ID_depth255, ID_depth65535 }
        public ColorSpaceRGBType() : this("ColorSpaceRGB") { }
        protected ColorSpaceRGBType(string name) : base(name) { }
        public void setenum_ColorDepth(Eenum_ColorDepth value) { SetAttr("ColorDepth", EnumText.Format("ID_depth", value)); }
    }

    public class ColorSpaceRGB : ColorSpaceRGBType { }

    public class ColorSpaceSRGBType : RgbColorSpaceBase
    {
        public enum Eenum_ColorDepth { ID_depth1, ID_depth255, ID_depth65535 }
        public ColorSpaceSRGBType() : this("ColorSpaceSRGB") { }
        protected ColorSpaceSRGBType(string name) : base(name) { }
        public void setenum_ColorDepth(Eenum_ColorDepth value) { SetAttr("ColorDepth", EnumText.Format("ID_depth", value)); }
    }

    public class ColorSpaceSRGB : ColorSpaceSRGBType { }

    public class ColorSpaceAdobeRGBType : RgbColorSpaceBase
    {
        public enum Eenum_ColorDepth { ID_depth1, ID_depth255, ID_depth65535 }
        public ColorSpaceAdobeRGBType() : this("ColorSpaceAdobeRGB") { }
        protected ColorSpaceAdobeRGBType(string name) : base(name) { }
        public void setenum_ColorDepth(Eenum_ColorDepth value) { SetAttr("ColorDepth", EnumText.Format("ID_depth", value)); }
    }

    public class ColorSpaceAdobeRGB : ColorSpaceAdobeRGBType { }

    public abstract class ColorSpaceGenericType_set : GenericSpecColorSpaceBase
    {
        protected ColorSpaceGenericType_set(string name) : base(name) { }
        public elmx_error set_Name(string value) { SetAttr("Name", value); return Ok; }
    }

    public class ColorSpaceGenericType : ColorSpaceGenericType_set
    {
        public ColorSpaceGenericType() : this("ColorSpaceGeneric") { }
        protected ColorSpaceGenericType(string name) : base(name) { }
        public string Name { get { return Attr("Name"); } }
        public uint size_Axis() { return Count("Axis"); }
        public AxisType get_Axis(uint index) { return Item<AxisType>("Axis", index); }
        public elmx_error append_Axis() { AppendNew("Axis"); return Ok; }
        public AxisType back_Axis() { return Last<AxisType>("Axis"); }
    }

    public class ColorSpaceGeneric : ColorSpaceGenericType { }

    public abstract class AxisType_set : Node
    {
        protected AxisType_set(string name) : base(name) { }
        public elmx_error set_AxisName(string value) { SetAttr("AxisName", value); return Ok; }
    }

    public class AxisType : AxisType_set
    {
        public AxisType() : base("Axis") { }
        public string AxisName { get { return Attr("AxisName"); } }
        public AxisValueChoice AxisValueChoice { get { return Wrap<AxisValueChoice>(E); } }
        public void assign_AxisValueChoice(AxisValueChoice choice) { AssignChoice(AxisValueChoice.Alternatives, choice); }
    }

    /// <summary>A choice of AxisStringValue or AxisNumberValue, held in the owning Axis element.</summary>
    public abstract class AxisValueChoice_set : Node
    {
        protected AxisValueChoice_set(string name) : base(name) { }
        public elmx_error set_AxisStringValue(string value) { ChooseText(AxisValueChoice.Alternatives, "AxisStringValue", value); return Ok; }
    }

    public class AxisValueChoice : AxisValueChoice_set
    {
        internal static readonly string[] Alternatives = { "AxisStringValue", "AxisNumberValue" };
        public AxisValueChoice() : base("AxisValueChoice") { }
        public string AxisStringValue { get { return Text("AxisStringValue"); } }
    }

    public abstract class ColorSpaceMunsellType_set : GenericSpecColorSpaceBase
    {
        protected ColorSpaceMunsellType_set(string name) : base(name) { }
        public elmx_error set_ColorName(string value) { SetText("ColorName", value); return Ok; }
    }

    public class ColorSpaceMunsellType : ColorSpaceMunsellType_set
    {
        public ColorSpaceMunsellType() : this("ColorSpaceMunsell") { }
        protected ColorSpaceMunsellType(string name) : base(name) { }
        protected override string[] Required { get { return new[] { "ColorName" }; } }
        public string ColorName { get { return Text("ColorName"); } }
        public elmx_error set_CollectionName(string value) { SetText("CollectionName", value); return Ok; }
    }

    public class ColorSpaceMunsell : ColorSpaceMunsellType { }

    public class ColorSpaceSpectralType : ColorSpaceBase
    {
        public ColorSpaceSpectralType() : this("ColorSpaceSpectral") { }
        protected ColorSpaceSpectralType(string name) : base(name) { }
        public uint size_ReflectancePoint() { return Count("ReflectancePoint"); }
        public ReflectancePointType get_ReflectancePoint(uint index) { return Item<ReflectancePointType>("ReflectancePoint", index); }
        public void assign_ReflectancePoint(uint index, ReflectancePointType point) { AssignAt("ReflectancePoint", index, point); }
        public ColorSpaceSpecificationSpectrumSpectral ColorSpaceSpecificationSpectrumSpectral { get { return Child<ColorSpaceSpecificationSpectrumSpectral>("ColorSpaceSpecificationSpectrumSpectral"); } }
        public void assign_ColorSpaceSpecificationSpectrumSpectral(ColorSpaceSpecificationSpectrumSpectral value) { Assign("ColorSpaceSpecificationSpectrumSpectral", value); }
    }

    public class ColorSpaceSpectral : ColorSpaceSpectralType { }

    /// <summary>Holds the members named like the ReflectancePointType class itself.</summary>
    public abstract class ReflectancePointTypeMembers_set : Node
    {
        protected ReflectancePointTypeMembers_set(string name) : base(name) { }
        public elmx_error set_ReflectancePointType(double value) { E.Value = Format(value); return Ok; }
        public elmx_error set_Wavelength(double value) { SetAttr("Wavelength", value); return Ok; }
    }

    public abstract class ReflectancePointTypeMembers : ReflectancePointTypeMembers_set
    {
        protected ReflectancePointTypeMembers(string name) : base(name) { }
        protected override string[] Required { get { return new[] { "Wavelength" }; } }
        public double ReflectancePointType { get { return ToDouble(E.Value); } }
        public double Wavelength { get { return ToDouble(Attr("Wavelength")); } }
    }

    public class ReflectancePointType : ReflectancePointTypeMembers
    {
        public ReflectancePointType() : base("ReflectancePoint") { }
    }

    // ---- colour space specifications ----
    public class ColorSpaceSpecificationType : Node
    {
        public ColorSpaceSpecificationType() : this("ColorSpaceSpecification") { }
        protected ColorSpaceSpecificationType(string name) : base(name) { }
        public DeviceFilter DeviceFilter { get { return Child<DeviceFilter>("DeviceFilter"); } }
        public void assign_DeviceFilter(DeviceFilter value) { Assign("DeviceFilter", value); }
        public DevicePolarization DevicePolarization { get { return Child<DevicePolarization>("DevicePolarization"); } }
        public void assign_DevicePolarization(DevicePolarization value) { Assign("DevicePolarization", value); }
        public elmx_error append_ChangeHistory(c_datetime date) { return AppendDate(date); }
        public void setnil() { SetNil(); }
        public bool isnil() { return IsNil(); }
    }

    public class ColorSpaceSpecificationSpectrumType : ColorSpaceSpecificationType
    {
        public ColorSpaceSpecificationSpectrumType() : this("ColorSpaceSpecificationSpectrum") { }
        protected ColorSpaceSpecificationSpectrumType(string name) : base(name) { }
        public SpectrumType Spectrum { get { return Child<SpectrumType>("Spectrum"); } }
        public void assign_Spectrum(SpectrumType value) { Assign("Spectrum", value); }
    }

    public class ColorSpaceSpecificationSpectrumTristimulusType : ColorSpaceSpecificationSpectrumType
    {
        public enum Eenum_FieldOfView { ID_fov2, ID_fov10 }
        public ColorSpaceSpecificationSpectrumTristimulusType() : this("ColorSpaceSpecificationSpectrumTristimulus") { }
        protected ColorSpaceSpecificationSpectrumTristimulusType(string name) : base(name) { }
        public IlluminationOptionsType IlluminationOptions { get { return Child<IlluminationOptionsType>("IlluminationOptions"); } }
        public void assign_IlluminationOptions(IlluminationOptionsType value) { Assign("IlluminationOptions", value); }
        public Eenum_FieldOfView getenum_FieldOfView() { return EnumText.Parse<Eenum_FieldOfView>("ID_fov", Text("FieldOfView")); }
        public void setenum_FieldOfView(Eenum_FieldOfView value) { SetText("FieldOfView", EnumText.Format("ID_fov", value)); }
    }

    public class ColorSpaceSpecificationSpectrumTristimulus : ColorSpaceSpecificationSpectrumTristimulusType
    {
        public void setnil_ColorSpaceSpecificationSpectrumTristimulus() { SetNil(); }
        public bool isnil_ColorSpaceSpecificationSpectrumTristimulus() { return IsNil(); }
    }

    public class ColorSpaceSpecificationSpectrumSpectralType : ColorSpaceSpecificationSpectrumType
    {
        public ColorSpaceSpecificationSpectrumSpectralType() : this("ColorSpaceSpecificationSpectrumSpectral") { }
        protected ColorSpaceSpecificationSpectrumSpectralType(string name) : base(name) { }
        public GeometryChoiceType GeometryChoice { get { return Child<GeometryChoiceType>("GeometryChoice"); } }
        public void assign_GeometryChoice(GeometryChoiceType value) { Assign("GeometryChoice", value); }
    }

    public class ColorSpaceSpecificationSpectrumSpectral : ColorSpaceSpecificationSpectrumSpectralType
    {
        public void setnil_ColorSpaceSpecificationSpectrumSpectral() { SetNil(); }
        public bool isnil_ColorSpaceSpecificationSpectrumSpectral() { return IsNil(); }
    }

    public class ColorSpaceSpecificationSpectrumGeneric : ColorSpaceSpecificationSpectrumType
    {
        public ColorSpaceSpecificationSpectrumGeneric() : base("ColorSpaceSpecificationSpectrumGeneric") { }
        public void setnil_ColorSpaceSpecificationSpectrumGeneric() { SetNil(); }
        public bool isnil_ColorSpaceSpecificationSpectrumGeneric() { return IsNil(); }
    }

    public abstract class GeometryChoiceType_set : Node
    {
        protected GeometryChoiceType_set(string name) : base(name) { }
        public elmx_error set_Angle(double value) { SetText("Angle", value); return Ok; }
    }

    public class GeometryChoiceType : GeometryChoiceType_set
    {
        public GeometryChoiceType() : base("GeometryChoice") { }
        public double Angle { get { return ToDouble(Text("Angle")); } }
    }

    public class DeviceFilterType : Node
    {
        public enum Eenum_DeviceFilterType { ID_uv0Filteroff, ID_uvcFilteron, ID_uv400Filteron, ID_polarizationFilteron, ID_custom }
        public DeviceFilterType() : this("DeviceFilter") { }
        protected DeviceFilterType(string name) : base(name) { }
        public Eenum_DeviceFilterType getenum_DeviceFilterType() { return EnumText.Parse<Eenum_DeviceFilterType>("ID_", E.Value); }
        public void setenum_DeviceFilterType(Eenum_DeviceFilterType value) { E.Value = EnumText.Format("ID_", value); }
    }

    public class DeviceFilter : DeviceFilterType { }

    /// <summary>Holds the member named like the DevicePolarization class itself.</summary>
    public abstract class DevicePolarizationType_set : Node
    {
        protected DevicePolarizationType_set(string name) : base(name) { }
        public elmx_error set_DevicePolarization(bool value) { E.Value = Format(value); return Ok; }
    }

    public class DevicePolarizationType : DevicePolarizationType_set
    {
        public DevicePolarizationType() : this("DevicePolarization") { }
        protected DevicePolarizationType(string name) : base(name) { }
        public bool DevicePolarization { get { return E.Value.Trim() == "true" || E.Value.Trim() == "1"; } }
    }

    public class DevicePolarization : DevicePolarizationType { }

    public class SpectrumType : Node
    {
        public enum Eenum_SpectrumType { ID_reflectance, ID_transmittance, ID_emission }
        public SpectrumType() : base("Spectrum") { }
        public Eenum_SpectrumType getenum_SpectrumType() { return EnumText.Parse<Eenum_SpectrumType>("ID_", E.Value); }
        public void setenum_SpectrumType(Eenum_SpectrumType value) { E.Value = EnumText.Format("ID_", value); }
    }

    public class IlluminationOptionsType : Node
    {
        public IlluminationOptionsType() : base("IlluminationOptions") { }
        public Illuminant Illuminant { get { return Child<Illuminant>("Illuminant"); } }
        public void assign_Illuminant(Illuminant value) { Assign("Illuminant", value); }
    }

    public abstract class Illuminant_set : Node
    {
        protected Illuminant_set(string name) : base(name) { }
        public elmx_error set_CustomName(string value) { SetAttr("CustomName", value); return Ok; }
    }

    public class Illuminant : Illuminant_set
    {
        public enum Eenum_Illuminant
        {
            ID_illuminant9300, ID_illuminanta, ID_illuminantb, ID_illuminantc, ID_illuminantd50, ID_illuminantd55,
            ID_illuminantd65, ID_illuminantd75, ID_illuminante, ID_illuminantf11WWF11warm, ID_illuminantf12WWFhomeoffice,
            ID_illuminantf2CWF2cool, ID_illuminantf3NWF3nat, ID_illuminantf7DF7dayl, ID_illuminantcustom,
        }

        public Illuminant() : base("Illuminant") { }
        public Eenum_Illuminant getenum_Illuminant() { return EnumText.Parse<Eenum_Illuminant>("ID_illuminant", Attr("Type")); }
        public void setenum_Illuminant(Eenum_Illuminant value) { SetAttr("Type", EnumText.Format("ID_illuminant", value)); }
        public string CustomName { get { return Attr("CustomName"); } }
    }
}
