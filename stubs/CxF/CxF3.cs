// Stand-in for the generated CxF3 model (com.colorexchangeformat.v3): only what the CxF3 converters
// call, written as CxF3 core XML (namespace http://colorexchangeformat.com/CxF3-core). See Lmx.cs.
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using com.colorexchangeformat.lmx;

namespace com.colorexchangeformat.v3
{
    /// <summary>
    /// Models a CxF3 colour document as a tree of XML elements in the CxF3 core namespace, with one
    /// wrapper class per element kind built on Node, whose helpers write child-element text or
    /// attributes and read them back as strings, numbers or dates. CxF is the root: it loads from
    /// and writes to a file or a string, and turns each load result into an elmx_error code. The
    /// *_set base classes hold the setters, most of which report noError, while the derived classes
    /// add isset_ checks and getters, plus size_/get_/append_/back_ members for repeated children.
    /// The choice types inner_ColorValues, anon_Illuminant and GeometryChoiceType index a name into
    /// their own list of alternatives, so getchosen gives the -1 none member for any name outside
    /// that list. ReflectanceSpectrum keeps its values as whitespace-separated element text, so
    /// each count, read or insert splits that text again.
    /// </summary>
    public enum elmx_error
    {
        elmx_error_noError = 0,
        elmx_error_fileError,
        elmx_error_notWellFormed,
        elmx_error_unexpectedElement,
        elmx_error_badValue,
    }

    public class c_datetime : c_datetime_base
    {
    }

    internal static class Cxf3
    {
        internal static readonly XNamespace Core = "http://colorexchangeformat.com/CxF3-core";
    }

    public abstract class Node : LmxNode
    {
        protected Node(string name) : base(Cxf3.Core + name)
        {
        }

        protected override XNamespace Ns
        {
            get { return Cxf3.Core; }
        }

        protected const elmx_error Ok = elmx_error.elmx_error_noError;

        protected elmx_error Set(string name, object value) { SetText(name, value); return Ok; }
        protected elmx_error SetA(string name, object value) { SetAttr(name, value); return Ok; }
        protected double Number(string name) { return ToDouble(Text(name)); }
        protected c_datetime Date(string name) { return c_datetime_base.FromText<c_datetime>(Text(name)); }
    }

    public class CxF : LmxDocument
    {
        public CxF() : base(Cxf3.Core + "CxF")
        {
            E.Add(new XAttribute(XNamespace.Xmlns + "cc", Cxf3.Core.NamespaceName));
        }

        protected override XNamespace Ns
        {
            get { return Cxf3.Core; }
        }

        private static elmx_error ToError(LoadResult result)
        {
            switch (result)
            {
                case LoadResult.Ok: return elmx_error.elmx_error_noError;
                case LoadResult.FileError: return elmx_error.elmx_error_fileError;
                case LoadResult.NotWellFormed: return elmx_error.elmx_error_notWellFormed;
                case LoadResult.UnexpectedElement: return elmx_error.elmx_error_unexpectedElement;
                default: return elmx_error.elmx_error_badValue;
            }
        }

        public elmx_error loadFile(string path) { return ToError(LoadFileCore(path)); }
        public elmx_error loadString(string xml) { return ToError(LoadStringCore(xml)); }
        public elmx_error writeFile(string path) { return SaveFileCore(path) ? elmx_error.elmx_error_noError : elmx_error.elmx_error_fileError; }
        public string writeString() { return SaveStringCore(); }

        public bool isset_FileInformation() { return Has("FileInformation"); }
        public FileInformation FileInformation { get { return Child<FileInformation>("FileInformation"); } }
        public void assign_FileInformation(FileInformation value) { Assign("FileInformation", value); }
        public bool isset_Resources() { return Has("Resources"); }
        public Resources Resources { get { return Child<Resources>("Resources"); } }
        public void assign_Resources(Resources value) { Assign("Resources", value); }
        public bool isset_CustomResources() { return Has("CustomResources"); }
        public CustomResources CustomResources { get { return Child<CustomResources>("CustomResources"); } }
        public void assign_CustomResources(CustomResources value) { Assign("CustomResources", value); }

        /// <summary>The XML of the index-th custom resource.</summary>
        public string get_CustomResource(uint index, string prefix, string namespaceUri)
        {
            return CustomResources.E.Elements().ElementAt((int)index).ToString();
        }
    }

    public abstract class FileInformation_set : Node
    {
        protected FileInformation_set(string name) : base(name) { }
        public elmx_error set_Creator(string value) { return Set("Creator", value); }
        public elmx_error set_CreationDate(c_datetime value) { return Set("CreationDate", value); }
        public elmx_error set_Description(string value) { return Set("Description", value); }
    }

    public class FileInformation : FileInformation_set
    {
        public FileInformation() : base("FileInformation") { }
        protected override string[] Required { get { return new[] { "Creator", "CreationDate" }; } }
        public bool isset_Creator() { return Has("Creator"); }
        public string Creator { get { return Text("Creator"); } }
        public bool isset_CreationDate() { return Has("CreationDate"); }
        public c_datetime CreationDate { get { return Date("CreationDate"); } }
        public bool isset_Description() { return Has("Description"); }
        public string Description { get { return Text("Description"); } }
        public bool isset_Comment() { return Has("Comment"); }
        public string Comment { get { return Text("Comment"); } }
        public uint size_Tag() { return Count("Tag"); }
        public Tag get_Tag(uint index) { return Item<Tag>("Tag", index); }
    }

    public abstract class Tag_set : Node
    {
        protected Tag_set(string name) : base(name) { }
        public elmx_error set_Name(string value) { return SetA("Name", value); }
        public elmx_error set_Value(string value) { return SetA("Value", value); }
    }

    public class Tag : Tag_set
    {
        public Tag() : base("Tag") { }
        protected override string[] Required { get { return new[] { "Name" }; } }
        public string Name { get { return Attr("Name"); } }
        public string Value { get { return Attr("Value"); } }
    }

    public abstract class TagCollection_set : Node
    {
        protected TagCollection_set(string name) : base(name) { }
        public elmx_error set_Name(string value) { return SetA("Name", value); }
    }

    public class TagCollection : TagCollection_set
    {
        public TagCollection() : base("TagCollection") { }
        public string Name { get { return Attr("Name"); } }
        public uint size_Tag() { return Count("Tag"); }
        public Tag get_Tag(uint index) { return Item<Tag>("Tag", index); }
        public elmx_error append_Tag() { AppendNew("Tag"); return Ok; }
        public Tag back_Tag() { return Last<Tag>("Tag"); }
    }

    public class Resources : Node
    {
        public Resources() : base("Resources") { }
        public bool isset_ObjectCollection() { return Has("ObjectCollection"); }
        public ObjectCollection ObjectCollection { get { return Child<ObjectCollection>("ObjectCollection"); } }
        public void assign_ObjectCollection(ObjectCollection value) { Assign("ObjectCollection", value); }
        public bool isset_ColorSpecificationCollection() { return Has("ColorSpecificationCollection"); }
        public ColorSpecificationCollection ColorSpecificationCollection { get { return Child<ColorSpecificationCollection>("ColorSpecificationCollection"); } }
        public void assign_ColorSpecificationCollection(ColorSpecificationCollection value) { Assign("ColorSpecificationCollection", value); }
    }

    public class ObjectCollection : Node
    {
        public ObjectCollection() : base("ObjectCollection") { }
        public uint size_Object() { return Count("Object"); }
        public Object get_Object(uint index) { return Item<Object>("Object", index); }
        public elmx_error append_Object() { AppendNew("Object"); return Ok; }
        public Object back_Object() { return Last<Object>("Object"); }
    }

    public abstract class Object_set : Node
    {
        protected Object_set(string name) : base(name) { }
        public elmx_error set_Name(string value) { return SetA("Name", value); }
        public elmx_error set_Id(string value) { return SetA("Id", value); }
        public elmx_error set_GUID(string value) { return SetA("GUID", value); }
        public elmx_error set_ObjectType(string value) { return SetA("ObjectType", value); }
        public elmx_error set_CreationDate(c_datetime value) { return Set("CreationDate", value); }
        public elmx_error set_Comment(string value) { return Set("Comment", value); }
    }

    public class Object : Object_set
    {
        public Object() : base("Object") { }
        protected override string[] Required { get { return new[] { "ObjectType", "Name", "Id" }; } }
        public string Name { get { return Attr("Name"); } }
        public string Id { get { return Attr("Id"); } }
        public bool isset_GUID() { return Has("GUID"); }
        public string GUID { get { return Attr("GUID"); } }
        public string ObjectType { get { return Attr("ObjectType"); } }
        public bool isset_CreationDate() { return Has("CreationDate"); }
        public c_datetime CreationDate { get { return Date("CreationDate"); } }
        public bool isset_Comment() { return Has("Comment"); }
        public string Comment { get { return Text("Comment"); } }
        public uint size_TagCollection() { return Count("TagCollection"); }
        public TagCollection get_TagCollection(uint index) { return Item<TagCollection>("TagCollection", index); }
        public elmx_error append_TagCollection() { AppendNew("TagCollection"); return Ok; }
        public TagCollection back_TagCollection() { return Last<TagCollection>("TagCollection"); }
        public bool isset_ColorValues() { return Has("ColorValues"); }
        public ColorValues ColorValues { get { return Child<ColorValues>("ColorValues"); } }
        public void assign_ColorValues(ColorValues value) { Assign("ColorValues", value); }
        public bool isset_DeviceColorValues() { return Has("DeviceColorValues"); }
    }

    public class ColorValues : Node
    {
        public ColorValues() : base("ColorValues") { }
        public uint size_inner_ColorValues() { return (uint)E.Elements().Count(); }
        public inner_ColorValues get_inner_ColorValues(uint index) { return Wrap<inner_ColorValues>(E.Elements().ElementAt((int)index)); }
        public elmx_error append_inner_ColorValues() { AppendNew(inner_ColorValues.Placeholder); return Ok; }
        public inner_ColorValues back_inner_ColorValues() { return Wrap<inner_ColorValues>(E.Elements().Last()); }
    }

    /// <summary>One colour value of ColorValues: the element itself is the chosen kind.</summary>
    public class inner_ColorValues : Node
    {
        internal const string Placeholder = "ColorValue";
        private static readonly string[] Members =
        {
            "ColorAdobeRGB", "ColorCIELab", "ColorSRGB", "ReflectanceSpectrum", "ColorCIELCh", "ColorDigitalCount",
            "ColorEstimate", "ColorFluorescence", "ColorICC", "ColorSimpleRGB", "ColorCIEXYZ", "DerivedSpectrum",
            "TransmittanceSpectrum"
        };

        public enum elmx_chosen
        {
            E_COLOR_ADOBE_RGB, E_COLOR_CIE_LAB, E_COLOR_SRGB, E_REFLECTANCE_SPECTRUM, E_COLOR_CIE_LCH, E_COLOR_DIGITAL_COUNT,
            E_COLOR_ESTIMATE, E_COLOR_FLUORESCENCE, E_COLOR_ICC, E_COLOR_SIMPLE_RGB, E_COLOR_XYZ, E_DERIVED_SPECTRUM,
            E_TRANSMITTANCE_SPECTRUM, E_NONE = -1,
        }

        public inner_ColorValues() : base(Placeholder) { }
        protected override string[] Required { get { return Members.Contains(E.Name.LocalName) ? new string[0] : new[] { "chosen" }; } }
        public elmx_chosen getchosen() { return (elmx_chosen)System.Array.IndexOf(Members, E.Name.LocalName); }

        public ColorAdobeRGB ColorAdobeRGB { get { return Wrap<ColorAdobeRGB>(E); } }
        public ColorCIELab ColorCIELab { get { return Wrap<ColorCIELab>(E); } }
        public ColorCIELCh ColorCIELCh { get { return Wrap<ColorCIELCh>(E); } }
        public ColorSRGB ColorSRGB { get { return Wrap<ColorSRGB>(E); } }
        public ReflectanceSpectrum ReflectanceSpectrum { get { return Wrap<ReflectanceSpectrum>(E); } }
        public void assign_ColorAdobeRGB(ColorAdobeRGB value) { Become(value); }
        public void assign_ColorCIELab(ColorCIELab value) { Become(value); }
        public void assign_ColorCIELCh(ColorCIELCh value) { Become(value); }
        public void assign_ColorSRGB(ColorSRGB value) { Become(value); }
        public void assign_ReflectanceSpectrum(ReflectanceSpectrum value) { Become(value); }
    }

    public abstract class ColorValueBase_set : Node
    {
        protected ColorValueBase_set(string name) : base(name) { }
        public elmx_error set_ColorSpecification(string value) { return SetA("ColorSpecification", value); }
        public elmx_error set_Name(string value) { return SetA("Name", value); }
    }

    public abstract class ColorValueBase : ColorValueBase_set
    {
        protected ColorValueBase(string name) : base(name) { }
        public string ColorSpecification { get { return Attr("ColorSpecification"); } }
        public bool isset_Name() { return Has("Name"); }
        public string Name { get { return Attr("Name"); } }
    }

    public abstract class RgbColorValueBase_set : ColorValueBase
    {
        protected RgbColorValueBase_set(string name) : base(name) { }
        public elmx_error set_R(double value) { return Set("R", value); }
        public elmx_error set_G(double value) { return Set("G", value); }
        public elmx_error set_B(double value) { return Set("B", value); }
    }

    public abstract class RgbColorValueBase : RgbColorValueBase_set
    {
        protected RgbColorValueBase(string name) : base(name) { }
        protected override string[] Required { get { return new[] { "R", "G", "B" }; } }
        public bool isset_MaxRange() { return Has("MaxRange"); }
        public double MaxRange { get { return ToDouble(Attr("MaxRange")); } }
        public double R { get { return Number("R"); } }
        public double G { get { return Number("G"); } }
        public double B { get { return Number("B"); } }
    }

    public class ColorSRGB : RgbColorValueBase
    {
        public ColorSRGB() : base("ColorSRGB") { }
    }

    public abstract class ColorAdobeRGB_set : RgbColorValueBase
    {
        protected ColorAdobeRGB_set(string name) : base(name) { }
        public elmx_error set_Alpha(double value) { return SetA("Alpha", value); }
        public elmx_error set_ProfileSpecification(string value) { return SetA("ProfileSpecification", value); }
    }

    public class ColorAdobeRGB : ColorAdobeRGB_set
    {
        public ColorAdobeRGB() : base("ColorAdobeRGB") { }
        public bool isset_Alpha() { return Has("Alpha"); }
        public double Alpha { get { return ToDouble(Attr("Alpha")); } }
        public bool isset_ProfileSpecification() { return Has("ProfileSpecification"); }
        public string ProfileSpecification { get { return Attr("ProfileSpecification"); } }
    }

    public abstract class ColorCIELab_set : ColorValueBase
    {
        protected ColorCIELab_set(string name) : base(name) { }
        public elmx_error set_L(double value) { return Set("L", value); }
        public elmx_error set_A(double value) { return Set("A", value); }
        public elmx_error set_B(double value) { return Set("B", value); }
    }

    public class ColorCIELab : ColorCIELab_set
    {
        public ColorCIELab() : base("ColorCIELab") { }
        protected override string[] Required { get { return new[] { "L", "A", "B" }; } }
        public double L { get { return Number("L"); } }
        public double A { get { return Number("A"); } }
        public double B { get { return Number("B"); } }
    }

    public abstract class ColorCIELCh_set : ColorValueBase
    {
        protected ColorCIELCh_set(string name) : base(name) { }
        public elmx_error set_L(double value) { return Set("L", value); }
        public elmx_error set_C(double value) { return Set("C", value); }
        public elmx_error set_H(double value) { return Set("H", value); }
    }

    public class ColorCIELCh : ColorCIELCh_set
    {
        public ColorCIELCh() : base("ColorCIELCh") { }
        protected override string[] Required { get { return new[] { "L", "C", "H" }; } }
        public double L { get { return Number("L"); } }
        public double C { get { return Number("C"); } }
        public double H { get { return Number("H"); } }
    }

    /// <summary>The reflectance values are the element's text, a whitespace-separated list.</summary>
    public abstract class ReflectanceSpectrum_set : ColorValueBase
    {
        protected ReflectanceSpectrum_set(string name) : base(name) { }
        public elmx_error set_StartWL(ushort value) { return SetA("StartWL", value); }
    }

    public class ReflectanceSpectrum : ReflectanceSpectrum_set
    {
        public ReflectanceSpectrum() : base("ReflectanceSpectrum") { }

        private System.Collections.Generic.List<string> Values()
        {
            return E.Value.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public bool isset_StartWL() { return Has("StartWL"); }
        public ushort StartWL { get { return XmlConvert.ToUInt16(Attr("StartWL")); } }
        public bool isset_MeasureDate() { return Has("MeasureDate"); }
        public c_datetime MeasureDate { get { return c_datetime_base.FromText<c_datetime>(Attr("MeasureDate")); } }
        public uint size_ReflectanceSpectrum() { return (uint)Values().Count; }
        public double get_ReflectanceSpectrum(uint index) { return ToDouble(Values()[(int)index]); }

        public elmx_error insert_ReflectanceSpectrum(uint index, double value)
        {
            var values = Values();
            if (index > values.Count)
            {
                return elmx_error.elmx_error_badValue;
            }
            values.Insert((int)index, Format(value));
            E.Value = string.Join(" ", values);
            return Ok;
        }
    }

    public class ColorSpecificationCollection : Node
    {
        public ColorSpecificationCollection() : base("ColorSpecificationCollection") { }
        public uint size_ColorSpecification() { return Count("ColorSpecification"); }
        public ColorSpecification get_ColorSpecification(uint index) { return Item<ColorSpecification>("ColorSpecification", index); }

        public elmx_error insert_ColorSpecification(uint index)
        {
            var kids = Kids("ColorSpecification");
            var added = new XElement(Ns + "ColorSpecification");
            if (index < kids.Count) kids[(int)index].AddBeforeSelf(added); else E.Add(added);
            return Ok;
        }

        public void assign_ColorSpecification(uint index, ColorSpecification value) { AssignAt("ColorSpecification", index, value); }
    }

    public abstract class ColorSpecification_set : Node
    {
        protected ColorSpecification_set(string name) : base(name) { }
        public elmx_error set_Id(string value) { return SetA("Id", value); }
    }

    public class ColorSpecification : ColorSpecification_set
    {
        public ColorSpecification() : base("ColorSpecification") { }
        protected override string[] Required { get { return new[] { "Id", "MeasurementSpec" }; } }
        public string Id { get { return Attr("Id"); } }
        public bool isset_TristimulusSpec() { return Has("TristimulusSpec"); }
        public TristimulusSpec TristimulusSpec { get { return Child<TristimulusSpec>("TristimulusSpec"); } }
        public void assign_TristimulusSpec(TristimulusSpec value) { Assign("TristimulusSpec", value); }
        public MeasurementSpec MeasurementSpec { get { return Child<MeasurementSpec>("MeasurementSpec"); } }
        public void assign_MeasurementSpec(MeasurementSpec value) { Assign("MeasurementSpec", value); }
    }

    public abstract class TristimulusSpec_set : Node
    {
        protected TristimulusSpec_set(string name) : base(name) { }
        public elmx_error set_Method(string value) { return Set("Method", value); }
    }

    public class TristimulusSpec : TristimulusSpec_set
    {
        public enum Eenum_Method
        {
            Eenum_Method__E308, Eenum_Method__RandomReflectance, Eenum_Method__ASTME308, Eenum_Method__Custom,
        }

        public TristimulusSpec() : base("TristimulusSpec") { }
        public anon_Illuminant anon_Illuminant { get { return Wrap<anon_Illuminant>(E); } }
        public void assign_anon_Illuminant(anon_Illuminant value) { AssignChoice(anon_Illuminant.Alternatives, value); }
        public Observer Observer { get { return Child<Observer>("Observer"); } }
        public void assign_Observer(Observer value) { Assign("Observer", value); }
        public string Method { get { return Text("Method"); } }
        public bool setenum_Method(Eenum_Method value) { SetText("Method", EnumText.Format("Eenum_Method__", value)); return true; }
    }

    /// <summary>The illuminant choice of a TristimulusSpec (a standard or a custom illuminant), held in it.</summary>
    public class anon_Illuminant : Node
    {
        internal static readonly string[] Alternatives = { "Illuminant", "CustomIlluminant" };
        public enum elmx_chosen { k_Illuminant, k_CustomIlluminant, k_none = -1 }
        public anon_Illuminant() : base("anon_Illuminant") { }
        public elmx_chosen getchosen() { return (elmx_chosen)System.Array.IndexOf(Alternatives, Chosen(Alternatives)); }
        public Illuminant Illuminant { get { return Child<Illuminant>("Illuminant"); } }
        public void assign_Illuminant(Illuminant value) { Choose(Alternatives, "Illuminant", value); }
    }

    public class Illuminant : Node
    {
        public enum Eenum_Illuminant
        {
            Eenum_Illuminant__A, Eenum_Illuminant__B, Eenum_Illuminant__C, Eenum_Illuminant__D_50, Eenum_Illuminant__D_55,
            Eenum_Illuminant__D_60, Eenum_Illuminant__D_65, Eenum_Illuminant__D_75, Eenum_Illuminant__E, Eenum_Illuminant__F_2,
            Eenum_Illuminant__F_3, Eenum_Illuminant__F_7, Eenum_Illuminant__F_9, Eenum_Illuminant__F_10, Eenum_Illuminant__F_11,
            Eenum_Illuminant__F_12, Eenum_Illuminant__9300, Eenum_Illuminant__TL_84, Eenum_Illuminant__TL_83, Eenum_Illuminant__UL_30,
            Eenum_Illuminant__UL_35, Eenum_Illuminant__UL_50, Eenum_Illuminant__Custom,
        }

        public Illuminant() : base("Illuminant") { }
        public Eenum_Illuminant getenum_Illuminant() { return EnumText.Parse<Eenum_Illuminant>("Eenum_Illuminant__", E.Value); }
        public bool setenum_Illuminant(Eenum_Illuminant value) { E.Value = EnumText.Format("Eenum_Illuminant__", value); return true; }
    }

    public class Observer : Node
    {
        public enum Eenum_Observer { Eenum_Observer__Two, Eenum_Observer__Ten, Eenum_Observer__Custom_CMF }
        public Observer() : base("Observer") { }
        public Eenum_Observer getenum_Observer() { return EnumText.Parse<Eenum_Observer>("Eenum_Observer__", E.Value); }
        public bool setenum_Observer(Eenum_Observer value) { E.Value = EnumText.Format("Eenum_Observer__", value); return true; }
    }

    public abstract class MeasurementSpec_set : Node
    {
        protected MeasurementSpec_set(string name) : base(name) { }
        public elmx_error set_MeasurementType(string value) { return Set("MeasurementType", value); }
    }

    public class MeasurementSpec : MeasurementSpec_set
    {
        public enum Eenum_MeasurementType
        {
            Eenum_MeasurementType__Unknown, Eenum_MeasurementType__ColorMeasurement, Eenum_MeasurementType__Spectrum_Reflectance,
            Eenum_MeasurementType__Spectrum_Transmittance, Eenum_MeasurementType__Custom,
        }

        public MeasurementSpec() : base("MeasurementSpec") { }
        protected override string[] Required { get { return new[] { "MeasurementType", "GeometryChoice" }; } }
        public string MeasurementType { get { return Text("MeasurementType"); } }
        public bool setenum_MeasurementType(Eenum_MeasurementType value) { SetText("MeasurementType", EnumText.Format("Eenum_MeasurementType__", value)); return true; }
        public GeometryChoiceType GeometryChoice { get { return Child<GeometryChoice>("GeometryChoice"); } }
        public void assign_GeometryChoice(GeometryChoiceType value) { Assign("GeometryChoice", value); }
        public bool isset_WavelengthRange() { return Has("WavelengthRange"); }
        public WavelengthRange WavelengthRange { get { return Child<WavelengthRange>("WavelengthRange"); } }
        public void assign_WavelengthRange(WavelengthRange value) { Assign("WavelengthRange", value); }
        public bool isset_Device() { return Has("Device"); }
        public Device Device { get { return Child<Device>("Device"); } }
        public void assign_Device(Device value) { Assign("Device", value); }
    }

    public abstract class GeometryChoiceType_set : Node
    {
        protected GeometryChoiceType_set(string name) : base(name) { }
        public elmx_error set_SphereGeometry(string value) { ChooseText(GeometryChoiceType.Alternatives, "SphereGeometry", value); return Ok; }
        public elmx_error set_UnknownGeometry(string value) { ChooseText(GeometryChoiceType.Alternatives, "UnknownGeometry", value); return Ok; }
    }

    public class GeometryChoiceType : GeometryChoiceType_set
    {
        internal static readonly string[] Alternatives = { "SingleAngle", "SphereGeometry", "UnknownGeometry" };
        public enum elmx_chosen { k_SingleAngle, k_SphereGeometry, k_UnknownGeometry, k_none = -1 }
        public GeometryChoiceType() : base("GeometryChoice") { }
        public elmx_chosen getchosen() { return (elmx_chosen)System.Array.IndexOf(Alternatives, Chosen(Alternatives)); }
        public string SphereGeometry { get { return Text("SphereGeometry"); } }
        public string UnknownGeometry { get { return Text("UnknownGeometry"); } }
        public SingleAngleType SingleAngle { get { return Child<SingleAngleType>("SingleAngle"); } }
        public void assign_SingleAngle(SingleAngleType value) { Choose(Alternatives, "SingleAngle", value); }
    }

    public class GeometryChoice : GeometryChoiceType { }

    public abstract class SingleAngleType_set : Node
    {
        protected SingleAngleType_set(string name) : base(name) { }
        public elmx_error set_SingleAngleConfiguration(string value) { return Set("SingleAngleConfiguration", value); }
        public elmx_error set_IlluminationAngle(double value) { return Set("IlluminationAngle", value); }
        public elmx_error set_MeasurementAngle(double value) { return Set("MeasurementAngle", value); }
    }

    public class SingleAngleType : SingleAngleType_set
    {
        public enum Eenum_SingleAngleConfiguration
        {
            Eenum_SingleAngleConfiguration__Regular, Eenum_SingleAngleConfiguration__Reverse, Eenum_SingleAngleConfiguration__Unknown,
        }

        public SingleAngleType() : base("SingleAngle") { }
        protected override string[] Required { get { return new[] { "SingleAngleConfiguration", "IlluminationAngle", "MeasurementAngle" }; } }
        public string SingleAngleConfiguration { get { return Text("SingleAngleConfiguration"); } }
        public bool setenum_SingleAngleConfiguration(Eenum_SingleAngleConfiguration value) { SetText("SingleAngleConfiguration", EnumText.Format("Eenum_SingleAngleConfiguration__", value)); return true; }
        public double IlluminationAngle { get { return Number("IlluminationAngle"); } }
        public double MeasurementAngle { get { return Number("MeasurementAngle"); } }
    }

    public abstract class WavelengthRange_set : Node
    {
        protected WavelengthRange_set(string name) : base(name) { }
        public elmx_error set_StartWL(ushort value) { return SetA("StartWL", value); }
        public elmx_error set_Increment(short value) { return SetA("Increment", value); }
    }

    public class WavelengthRange : WavelengthRange_set
    {
        public WavelengthRange() : base("WavelengthRange") { }
        public ushort StartWL { get { return XmlConvert.ToUInt16(Attr("StartWL") ?? "0"); } }
        public short Increment { get { return XmlConvert.ToInt16(Attr("Increment") ?? "0"); } }
    }

    public abstract class Device_set : Node
    {
        protected Device_set(string name) : base(name) { }
        public elmx_error set_DeviceClass(string value) { return Set("DeviceClass", value); }
        public elmx_error set_DevicePolarization(bool value) { return Set("DevicePolarization", value); }
        public elmx_error set_Manufacturer(string value) { return Set("Manufacturer", value); }
        public elmx_error set_Model(string value) { return Set("Model", value); }
        public elmx_error set_SerialNumber(string value) { return Set("SerialNumber", value); }
    }

    public class Device : Device_set
    {
        public Device() : base("Device") { }
        public bool isset_DeviceClass() { return Has("DeviceClass"); }
        public string DeviceClass { get { return Text("DeviceClass"); } }
        public bool isset_DeviceFilter() { return Has("DeviceFilter"); }
        public DeviceFilter DeviceFilter { get { return Child<DeviceFilter>("DeviceFilter"); } }
        public void assign_DeviceFilter(DeviceFilter value) { Assign("DeviceFilter", value); }
        public bool isset_DeviceIllumination() { return Has("DeviceIllumination"); }
        public DeviceIllumination DeviceIllumination { get { return Child<DeviceIllumination>("DeviceIllumination"); } }
        public void assign_DeviceIllumination(DeviceIllumination value) { Assign("DeviceIllumination", value); }
        public bool isset_DevicePolarization() { return Has("DevicePolarization"); }
        public bool DevicePolarization { get { return Text("DevicePolarization") == "true"; } }
        public bool isset_Manufacturer() { return Has("Manufacturer"); }
        public string Manufacturer { get { return Text("Manufacturer"); } }
        public bool isset_Model() { return Has("Model"); }
        public string Model { get { return Text("Model"); } }
        public bool isset_SerialNumber() { return Has("SerialNumber"); }
        public string SerialNumber { get { return Text("SerialNumber"); } }
    }

    public abstract class DeviceFilter_set : Node
    {
        protected DeviceFilter_set(string name) : base(name) { }
        public elmx_error set_DeviceFilterType(string value) { return Set("DeviceFilterType", value); }
        public elmx_error set_FilterDescription(string value) { return Set("FilterDescription", value); }
        public elmx_error set_FilterPosition(double value) { return Set("FilterPosition", value); }
    }

    public class DeviceFilter : DeviceFilter_set
    {
        public DeviceFilter() : base("DeviceFilter") { }
        public string DeviceFilterType { get { return Text("DeviceFilterType"); } }
        public bool isset_FilterDescription() { return Has("FilterDescription"); }
        public string FilterDescription { get { return Text("FilterDescription"); } }
        public bool isset_FilterPosition() { return Has("FilterPosition"); }
        public double FilterPosition { get { return Number("FilterPosition"); } }
    }

    /// <summary>Holds the members named like the DeviceIllumination class itself.</summary>
    public abstract class DeviceIlluminationType_set : Node
    {
        protected DeviceIlluminationType_set(string name) : base(name) { }
        public elmx_error set_CustomType(string value) { return SetA("CustomType", value); }
        public elmx_error set_DeviceIllumination(string value) { E.Value = value ?? string.Empty; return Ok; }
    }

    public class DeviceIlluminationType : DeviceIlluminationType_set
    {
        public DeviceIlluminationType() : base("DeviceIllumination") { }
        public bool isset_CustomType() { return Has("CustomType"); }
        public string CustomType { get { return Attr("CustomType"); } }
        public string DeviceIllumination { get { return E.Value; } }
    }

    public class DeviceIllumination : DeviceIlluminationType { }

    public class CustomResources : Node
    {
        public CustomResources() : base("CustomResources") { }
        public uint size_inner_CustomResources() { return (uint)E.Elements().Count(); }
        public elmx_error append_inner_CustomResources() { AppendNew(inner_CustomResources.Placeholder); return Ok; }
        public inner_CustomResources back_inner_CustomResources() { return Wrap<inner_CustomResources>(E.Elements().Last()); }
    }

    /// <summary>One custom resource: any element, given as XML text.</summary>
    public class inner_CustomResources : Node
    {
        internal const string Placeholder = "CustomResource";
        public inner_CustomResources() : base(Placeholder) { }
        protected override string[] Required { get { return E.Name == Cxf3.Core + Placeholder ? new[] { "any" } : new string[0]; } }

        public elmx_error set_any(string xml)
        {
            XElement element;
            try
            {
                element = XElement.Parse(xml);
            }
            catch (XmlException)
            {
                return elmx_error.elmx_error_notWellFormed;
            }
            if (E.Parent != null) E.ReplaceWith(element);
            E = element;
            return Ok;
        }
    }
}
