/*
 * Maps CGATS.17 XML elements onto classes for XmlSerializer. Every class keeps its XML content in
 * public double-underscore fields that carry the serializer attributes. Each field is mirrored by
 * a property marked XmlIgnore, so code uses the properties while the serializer sees each value
 * only once. Leaf elements hold text with optional attributes. Container elements hold child
 * elements, and their getters create an empty child the first time they are read. Serializable
 * also lets the classes pass through runtime serialization, which stores the same fields.
 */
using System;
using System.ComponentModel;

namespace WelroLio.Core.Serialization {
 // The CGATS.17 elements that the other CGATS files use and no file declared, in the same pattern.

 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="standard", IsNullable=false)]
 public class standard {

  /// <summary>
  /// The id attribute is typed as XML Schema ID, whose valid values are NCNames that no other ID in
  /// the document repeats. EditorBrowsable(Advanced) hides the field from completion lists by
  /// default, so callers reach it through the id property.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  /// <summary>
  /// A null value makes XmlSerializer leave this attribute out rather than write it empty.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  /// <summary>
  /// XmlText maps the element's character content, so &lt;standard&gt;abc&lt;/standard&gt; puts
  /// "abc" here.
  /// </summary>
  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  /// <summary>
  /// Without XmlIgnore, the serializer would also write this public property as an extra child
  /// element named id, repeating the attribute value. Get and set go straight to the field with no
  /// check.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// Same leaf layout as standard. XmlRoot names the element only when an instance is the document
 /// root; when nested, the name given in the parent's XmlElement attribute is used instead.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="originator", IsNullable=false)]
 public class originator {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// Leaf element file_descriptor, whose text is kept as one string with no parsing.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="file_descriptor", IsNullable=false)]
 public class file_descriptor {

  /// <summary>
  /// Renaming a double-underscore field leaves the XML unchanged, since the XML names come from
  /// AttributeName. It does break data written by runtime serialization, which stores fields by
  /// name.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  /// <summary>
  /// The properties are neither mapped by XmlSerializer nor stored by runtime serialization, so
  /// renaming one affects callers but no stored data.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// Leaf element measurement_geometry. Its text is not checked against any list, so any value is
 /// accepted on read and written back as given.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="measurement_geometry", IsNullable=false)]
 public class measurement_geometry {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  /// <summary>
  /// On read, XmlSerializer fills this from the element's text. Child elements or unexpected
  /// attributes in the input have no member here and are skipped.
  /// </summary>
  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="table_name", IsNullable=false)]
 public class table_name {

  /// <summary>
  /// Attribute names are matched case-sensitively, so an "ID" or "Id" attribute in the input would
  /// not fill this field.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// These classes rely on the implicit public parameterless constructor, which XmlSerializer needs
 /// to create instances on read. Adding only a constructor with parameters would stop them from
 /// deserializing.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="target_type", IsNullable=false)]
 public class target_type {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// Public fields and setters accept any value, null included, and a null attribute field is left
 /// out on write.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="polarization", IsNullable=false)]
 public class polarization {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="manufacturer", IsNullable=false)]
 public class manufacturer {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  /// <summary>
  /// DataType "string" matches what a string member gets by default, so it does not change how the
  /// value is written.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="measurement_source", IsNullable=false)]
 public class measurement_source {

  /// <summary>
  /// EditorBrowsable affects only editor completion lists; the field stays public and writable.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// Same leaf layout; the class keeps the text as one string and splits nothing into parts.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="computational_parameter", IsNullable=false)]
 public class computational_parameter {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// The text is kept as written; nothing here converts it to a ColorSpaces value.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="default_color_space", IsNullable=false)]
 public class default_color_space {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// The comment element has no comment attribute of its own, only id and text, so it has two field
 /// and property pairs instead of three.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="comment", IsNullable=false)]
 public class comment {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// Text only, with no attributes, so an id or comment attribute on a td element in the input finds
 /// no member and is ignored.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="td", IsNullable=false)]
 public class td {

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  /// <summary>
  /// Content is read only as text. Numeric values stay strings, so parsing and number format are
  /// left to callers.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// Besides id, comment and text, this element carries a date attribute.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="created", IsNullable=false)]
 public class created {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  /// <summary>
  /// The date is held as a plain string and nothing parses it, so any date format is read and
  /// written back unchanged.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="date", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __date;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String date {
   get {
    return __date;
   }
   set {
    __date = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String Value {
   get {
    return __Value;
   }
   set {
    __Value = value;
   }
  }
 }

 /// <summary>
 /// Carries attributes only and has no XmlText member, so any text inside the element in the input
 /// finds no member.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="field_info", IsNullable=false)]
 public class field_info {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="name", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __name;

  /// <summary>
  /// pos is kept as a string, so nothing checks that it is a number or within any range.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="pos", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __pos;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String name {
   get {
    return __name;
   }
   set {
    __name = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String pos {
   get {
    return __pos;
   }
   set {
    __pos = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }
 }

 /// <summary>
 /// Has the same four attributes as field_info under a different element name. The two types are
 /// separate, so neither can be assigned where the other is expected.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="name_field_info", IsNullable=false)]
 public class name_field_info {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="name", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __name;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="pos", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __pos;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String name {
   get {
    return __name;
   }
   set {
    __name = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String pos {
   get {
    return __pos;
   }
   set {
    __pos = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }
 }

 /// <summary>
 /// Holds td children plus optional id and comment attributes.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="tr", IsNullable=false)]
 public class tr {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  /// <summary>
  /// Each td child becomes one item, written directly under tr with no wrapper element, because
  /// XmlElement on a collection flattens it. Qualified keeps the children in the parent's
  /// namespace.
  /// </summary>
  [System.Xml.Serialization.XmlElementAttribute("td", Type=typeof(td), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public tdCollection __tdCollection;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  /// <summary>
  /// Reading this creates an empty collection when none exists, so callers can add td items without
  /// a null check. The created collection stays, and an empty one still writes no td elements.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public tdCollection tdCollection {
   get {
    if (__tdCollection == null) {
     __tdCollection = new tdCollection();
    }
    return __tdCollection;
   }
   set {
    __tdCollection = value;
   }
  }
 }

 /// <summary>
 /// Holds the field_info children plus optional id and comment attributes.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="data_format", IsNullable=false)]
 public class data_format {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  /// <summary>
  /// field_info children are written directly under data_format, and the collection keeps them in
  /// document order.
  /// </summary>
  [System.Xml.Serialization.XmlElementAttribute("field_info", Type=typeof(field_info), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public field_infoCollection __field_infoCollection;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  /// <summary>
  /// Created on first read like the tr collection; an empty collection writes no field_info
  /// elements.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public field_infoCollection field_infoCollection {
   get {
    if (__field_infoCollection == null) {
     __field_infoCollection = new field_infoCollection();
    }
    return __field_infoCollection;
   }
   set {
    __field_infoCollection = value;
   }
  }
 }

 /// <summary>
 /// C# names replace the dot in cgats17.data_section with an underscore because identifiers cannot
 /// contain dots. XmlRoot and XmlElement keep the real element name.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="cgats17.data_section", IsNullable=false)]
 public class cgats17_data_section {

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;

  /// <summary>
  /// A single header, not a collection. With IsNullable=false, a null field omits the element on
  /// write instead of writing xsi:nil.
  /// </summary>
  [System.Xml.Serialization.XmlElementAttribute("cgats17.data_section_header", Type=typeof(cgats17_data_section_header), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public cgats17_data_section_header __cgats17_data_section_header;

  /// <summary>
  /// Every cgats17.data_section_data child is collected here, flattened with no wrapper element.
  /// </summary>
  [System.Xml.Serialization.XmlElementAttribute("cgats17.data_section_data", Type=typeof(cgats17_data_section_data), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public cgats17_data_section_dataCollection __cgats17_data_section_dataCollection;

  [System.Xml.Serialization.XmlIgnore]
  public System.String id {
   get {
    return __id;
   }
   set {
    __id = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String comment {
   get {
    return __comment;
   }
   set {
    __comment = value;
   }
  }

  /// <summary>
  /// Unlike the collection getters, this has a visible side effect. Reading it on a section without
  /// a header creates an empty one, so a later write emits an empty cgats17.data_section_header
  /// element that a null field would have left out.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public cgats17_data_section_header cgats17_data_section_header {
   get {
    if (__cgats17_data_section_header == null) {
     __cgats17_data_section_header = new cgats17_data_section_header();
    }
    return __cgats17_data_section_header;
   }
   set {
    __cgats17_data_section_header = value;
   }
  }

  /// <summary>
  /// Created on first read; an empty collection writes no data elements.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public cgats17_data_section_dataCollection cgats17_data_section_dataCollection {
   get {
    if (__cgats17_data_section_dataCollection == null) {
     __cgats17_data_section_dataCollection = new cgats17_data_section_dataCollection();
    }
    return __cgats17_data_section_dataCollection;
   }
   set {
    __cgats17_data_section_dataCollection = value;
   }
  }
 }

 /// <summary>
 /// When this class is used as the root type, XmlSerializer reads a whole document whose root
 /// element is cgats17, as XmlRoot names it.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="cgats17", IsNullable=false)]
 public class cgats17 {

  /// <summary>
  /// The version attributes are plain strings, so nothing compares or checks them, and any version
  /// text is read and written back.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="std_version", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __std_version;

  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="dtd_version", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __dtd_version;

  /// <summary>
  /// A single child; a null field leaves cgats17.preamble out on write.
  /// </summary>
  [System.Xml.Serialization.XmlElementAttribute("cgats17.preamble", Type=typeof(cgats17_preamble), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public cgats17_preamble __cgats17_preamble;

  [System.Xml.Serialization.XmlElementAttribute("cgats17.data_section", Type=typeof(cgats17_data_section), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public cgats17_data_sectionCollection __cgats17_data_sectionCollection;

  [System.Xml.Serialization.XmlIgnore]
  public System.String std_version {
   get {
    return __std_version;
   }
   set {
    __std_version = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String dtd_version {
   get {
    return __dtd_version;
   }
   set {
    __dtd_version = value;
   }
  }

  /// <summary>
  /// Reading this on a document without a preamble creates one, so the next write adds an empty
  /// cgats17.preamble element.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public cgats17_preamble cgats17_preamble {
   get {
    if (__cgats17_preamble == null) {
     __cgats17_preamble = new cgats17_preamble();
    }
    return __cgats17_preamble;
   }
   set {
    __cgats17_preamble = value;
   }
  }

  /// <summary>
  /// Sections are created on first read, and an empty collection writes no cgats17.data_section
  /// elements.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public cgats17_data_sectionCollection cgats17_data_sectionCollection {
   get {
    if (__cgats17_data_sectionCollection == null) {
     __cgats17_data_sectionCollection = new cgats17_data_sectionCollection();
    }
    return __cgats17_data_sectionCollection;
   }
   set {
    __cgats17_data_sectionCollection = value;
   }
  }
 }
}
