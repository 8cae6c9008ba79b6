/*
 * Declares eight classes that map XML elements to objects for
 * System.Xml.Serialization.XmlSerializer. Six small leaf classes hold attributes and text, and two
 * section classes, the header and the data, hold those leaves as repeated or single child
 * elements. In every class the XML content lives in public double-underscore fields, which carry
 * the mapping attributes. Each field is exposed again through a property marked XmlIgnore, so the
 * serializer maps each value only once. Child-object and collection properties create an empty
 * instance on first read, so callers can fill them without null checks; instances share no state.
 */
using System.Xml.Serialization;
using System;
using System.Xml.Schema;
using System.ComponentModel;
using System.Xml;
namespace WelroLio.Core.Serialization
{
	/// <summary>
	/// Serializable only affects runtime serialization, and XmlSerializer ignores it. XmlRoot names
	/// the element only when a weighting_function is serialized on its own. When it is nested in
	/// the header, the XmlElement attribute on the parent's field names it instead.
	/// </summary>
	[Serializable()]
	[XmlRootAttribute(ElementName = "weighting_function", IsNullable = false)]
	public class weighting_function
	{
		/// <summary>
		/// The field must be public because XmlSerializer only maps public members. EditorBrowsable
		/// Advanced merely hides it from code completion, steering callers to the id property.
		/// DataType ID maps the string to the XML Schema ID type, whose values are meant to be
		/// unique within one document.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName= "id", DataType = "ID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public System.String __id;

		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "name", DataType = "string")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public System.String __name;

		/// <summary>
		/// This is the lowercase value attribute. __Value below differs only by case and holds the
		/// element's text instead. Because C# is case-sensitive, both fields and both properties
		/// coexist, and using the wrong one puts data in the wrong place in the XML.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "value", DataType = "string")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public System.String __value;

		/// <summary>
		/// A null string here writes no comment attribute at all, and a missing attribute
		/// deserializes back to null. The same holds for every string attribute field in these
		/// classes.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "comment", DataType = "string")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public System.String __comment;

        /// <summary>
        /// XmlText maps this field to the element's character content. For example,
        /// &lt;weighting_function name="a" value="b"&gt;x&lt;/weighting_function&gt; reads as
        /// __name "a", __value "b" and __Value "x".
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute(DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public System.String __Value;



        /// <summary>
        /// XmlIgnore keeps the serializer from mapping the property as a second copy of __id. The
        /// accessors read and write the field with no checks, so null and empty strings pass
        /// straight through.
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
  public System.String name {
   get {
    return __name;
   }
   set {
    __name = value;
   }
  }

  [System.Xml.Serialization.XmlIgnore]
  public System.String value {
   // Reads the value attribute, not the text content; the Value property further down returns the
   // text.
   get {
    return __value;
   }
   set {
    __value = value;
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

}

namespace WelroLio.Core.Serialization {
 /// <summary>
 /// The root name contains a dot, which XML names allow and C# identifiers do not, so the class
 /// name uses an underscore instead. This class holds id and comment attributes, twenty collection
 /// fields of repeatable child elements and one single quark_format child.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="cgats17.data_section_header", IsNullable=false)]
 public class cgats17_data_section_header {
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;
  
  /// <summary>
  /// The comment attribute is one string, separate from the comment child elements held in
  /// __commentCollection. An element can carry both at once.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;


   /// <summary>
   /// XmlElement on a collection field writes each item as its own colorant element directly inside
   /// the header, with no wrapping list element. Reading gathers every such element back into this
   /// collection. Type names the item class the serializer builds, and IsNullable false means a
   /// null field writes nothing rather than an xsi:nil element.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("colorant", Type=typeof(colorant), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public colorantCollection __colorantCollection;


   /// <summary>
   /// Each collection field from here down follows the same pattern: items repeat directly under
   /// the header under the element name given first. Form Qualified keeps each child in its
   /// parent's namespace rather than in no namespace.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("computational_parameter", Type=typeof(computational_parameter), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public computational_parameterCollection __computational_parameterCollection;


   [System.Xml.Serialization.XmlElementAttribute("data_format_identifier", Type=typeof(data_format_identifier), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public data_format_identifierCollection __data_format_identifierCollection;

   [System.Xml.Serialization.XmlElementAttribute("filter", Type=typeof(filter), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public filterCollection __filterCollection;


   [System.Xml.Serialization.XmlElementAttribute("instrumentation", Type=typeof(instrumentation), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public instrumentationCollection __instrumentationCollection;


   [System.Xml.Serialization.XmlElementAttribute("keyword", Type=typeof(keyword), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public keywordCollection __keywordCollection;

   [System.Xml.Serialization.XmlElementAttribute("manufacturer", Type=typeof(manufacturer), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public manufacturerCollection __manufacturerCollection;


   [System.Xml.Serialization.XmlElementAttribute("material", Type=typeof(material), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public materialCollection __materialCollection;


   [System.Xml.Serialization.XmlElementAttribute("measurement_geometry", Type=typeof(measurement_geometry), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public measurement_geometryCollection __measurement_geometryCollection;


   [System.Xml.Serialization.XmlElementAttribute("measurement_source", Type=typeof(measurement_source), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public measurement_sourceCollection __measurement_sourceCollection;


   [System.Xml.Serialization.XmlElementAttribute("polarization", Type=typeof(polarization), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public polarizationCollection __polarizationCollection;


   /// <summary>
   /// print_conditions items use the leaf class declared further down, which holds only id, comment
   /// and text.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("print_conditions", Type=typeof(print_conditions), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public print_conditionsCollection __print_conditionsCollection;


   /// <summary>
   /// prod_date items use the class at the end of this file, whose year and month stay plain
   /// strings.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("prod_date", Type=typeof(prod_date), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public prod_dateCollection __prod_dateCollection;


   [System.Xml.Serialization.XmlElementAttribute("sample_backing", Type=typeof(sample_backing), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public sample_backingCollection __sample_backingCollection;


   [System.Xml.Serialization.XmlElementAttribute("serial", Type=typeof(serial), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public serialCollection __serialCollection;


   [System.Xml.Serialization.XmlElementAttribute("table_descriptor", Type=typeof(table_descriptor), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public table_descriptorCollection __table_descriptorCollection;


   [System.Xml.Serialization.XmlElementAttribute("table_name", Type=typeof(table_name), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public table_nameCollection __table_nameCollection;


   [System.Xml.Serialization.XmlElementAttribute("target_type", Type=typeof(target_type), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public target_typeCollection __target_typeCollection;


   /// <summary>
   /// This reuses the weighting_function class at the top, so its own XmlRoot is ignored here and
   /// the name given in this attribute is used.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("weighting_function", Type=typeof(weighting_function), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public weighting_functionCollection __weighting_functionCollection;

   /// <summary>
   /// Child comment elements go to a collection of a separate comment type. This is unrelated to
   /// the __comment attribute string declared above.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("comment", Type=typeof(comment), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public commentCollection __commentCollection;


   /// <summary>
   /// Unlike the fields above, this one is a single object rather than a collection. While it is
   /// null no quark_format element is written; once set, exactly one is.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("quark_format", Type=typeof(quark_format), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public quark_format __quark_format;
  
  /// <summary>
  /// These accessors pass the attribute strings through unchanged. Only the object-typed properties
  /// below add the create-on-read behaviour.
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
  
  /// <summary>
  /// The first read allocates an empty collection and stores it in the field, so
  /// header.colorantCollection.Add(x) works on a fresh header. Later reads return that same
  /// instance, so changes made through it show up when serializing. An empty collection writes no
  /// colorant elements, so reading this property never changes the output.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public colorantCollection colorantCollection {
   get {
    if (__colorantCollection == null) {
     __colorantCollection = new colorantCollection();
    }
    
    return __colorantCollection;
   }
   // Assigning null is accepted. The next read then replaces it with a new empty collection, so a
   // null assignment acts as clearing the list.
   set {
    __colorantCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public computational_parameterCollection computational_parameterCollection {
   get {
    if (__computational_parameterCollection == null) {
     __computational_parameterCollection = new computational_parameterCollection();
    }
    
    return __computational_parameterCollection;
   }
   set {
    __computational_parameterCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public data_format_identifierCollection data_format_identifierCollection {
   get {
    if (__data_format_identifierCollection == null) {
     __data_format_identifierCollection = new data_format_identifierCollection();
    }
    
    return __data_format_identifierCollection;
   }
   set {
    __data_format_identifierCollection = value;
   }
  }
  
  /// <summary>
  /// Same create-on-read pattern as colorantCollection. Every collection property down to
  /// commentCollection behaves identically, differing only in element type.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public filterCollection filterCollection {
   get {
    if (__filterCollection == null) {
     __filterCollection = new filterCollection();
    }
    
    return __filterCollection;
   }
   set {
    __filterCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public instrumentationCollection instrumentationCollection {
   get {
    if (__instrumentationCollection == null) {
     __instrumentationCollection = new instrumentationCollection();
    }
    
    return __instrumentationCollection;
   }
   set {
    __instrumentationCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public keywordCollection keywordCollection {
   get {
    if (__keywordCollection == null) {
     __keywordCollection = new keywordCollection();
    }
    
    return __keywordCollection;
   }
   set {
    __keywordCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public manufacturerCollection manufacturerCollection {
   get {
    if (__manufacturerCollection == null) {
     __manufacturerCollection = new manufacturerCollection();
    }
    
    return __manufacturerCollection;
   }
   set {
    __manufacturerCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public materialCollection materialCollection {
   get {
    if (__materialCollection == null) {
     __materialCollection = new materialCollection();
    }
    
    return __materialCollection;
   }
   set {
    __materialCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public measurement_geometryCollection measurement_geometryCollection {
   get {
    if (__measurement_geometryCollection == null) {
     __measurement_geometryCollection = new measurement_geometryCollection();
    }
    
    return __measurement_geometryCollection;
   }
   set {
    __measurement_geometryCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public measurement_sourceCollection measurement_sourceCollection {
   get {
    if (__measurement_sourceCollection == null) {
     __measurement_sourceCollection = new measurement_sourceCollection();
    }
    
    return __measurement_sourceCollection;
   }
   set {
    __measurement_sourceCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public polarizationCollection polarizationCollection {
   get {
    if (__polarizationCollection == null) {
     __polarizationCollection = new polarizationCollection();
    }
    
    return __polarizationCollection;
   }
   set {
    __polarizationCollection = value;
   }
  }
  
  /// <summary>
  /// Items added here must be print_conditions objects. Their text and attributes are stored as
  /// given, with no validation.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public print_conditionsCollection print_conditionsCollection {
   get {
    if (__print_conditionsCollection == null) {
     __print_conditionsCollection = new print_conditionsCollection();
    }
    
    return __print_conditionsCollection;
   }
   set {
    __print_conditionsCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public prod_dateCollection prod_dateCollection {
   get {
    if (__prod_dateCollection == null) {
     __prod_dateCollection = new prod_dateCollection();
    }
    
    return __prod_dateCollection;
   }
   set {
    __prod_dateCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public sample_backingCollection sample_backingCollection {
   get {
    if (__sample_backingCollection == null) {
     __sample_backingCollection = new sample_backingCollection();
    }
    
    return __sample_backingCollection;
   }
   set {
    __sample_backingCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public serialCollection serialCollection {
   get {
    if (__serialCollection == null) {
     __serialCollection = new serialCollection();
    }
    
    return __serialCollection;
   }
   set {
    __serialCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public table_descriptorCollection table_descriptorCollection {
   get {
    if (__table_descriptorCollection == null) {
     __table_descriptorCollection = new table_descriptorCollection();
    }
    
    return __table_descriptorCollection;
   }
   set {
    __table_descriptorCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public table_nameCollection table_nameCollection {
   get {
    if (__table_nameCollection == null) {
     __table_nameCollection = new table_nameCollection();
    }
    
    return __table_nameCollection;
   }
   set {
    __table_nameCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public target_typeCollection target_typeCollection {
   get {
    if (__target_typeCollection == null) {
     __target_typeCollection = new target_typeCollection();
    }
    
    return __target_typeCollection;
   }
   set {
    __target_typeCollection = value;
   }
  }
  
  /// <summary>
  /// Reading this property on a header that has no weighting functions still yields a usable empty
  /// collection, and still adds nothing to the XML.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public weighting_functionCollection weighting_functionCollection {
   get {
    if (__weighting_functionCollection == null) {
     __weighting_functionCollection = new weighting_functionCollection();
    }
    
    return __weighting_functionCollection;
   }
   set {
    __weighting_functionCollection = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public commentCollection commentCollection {
   get {
    if (__commentCollection == null) {
     __commentCollection = new commentCollection();
    }
    
    return __commentCollection;
   }
   set {
    __commentCollection = value;
   }
  }
  
  /// <summary>
  /// Unlike the collections, creating this single child on first read changes the output. Once
  /// read, the field is no longer null, so serializing writes a quark_format element even if none
  /// of its members were set. Check __quark_format directly to test for presence without creating
  /// it.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public quark_format quark_format {
   get {
    if (__quark_format == null) {
     __quark_format = new quark_format();
    }
    
    return __quark_format;
   }
   // Assigning null removes the quark_format element from the output until the getter is read
   // again.
   set {
    __quark_format = value;
   }
  }
 }
}

namespace WelroLio.Core.Serialization {
 
 
 /// <summary>
 /// Holds only id and comment attributes plus the element text. The count is kept as the raw text
 /// string, so nothing here parses it or checks that it is a number; "12" and "twelve" both
 /// round-trip unchanged.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="number_of_fields", IsNullable=false)]
 public class number_of_fields {
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;
  
  /// <summary>
  /// The text content, read and written exactly as it appears between the tags.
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
}

namespace WelroLio.Core.Serialization {
 
 
 /// <summary>
 /// Same shape as number_of_fields: two attributes and text, with no typed content. The header
 /// keeps any number of these in print_conditionsCollection.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="print_conditions", IsNullable=false)]
 public class print_conditions {
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;
  
  /// <summary>
  /// Whitespace and line breaks in the text are kept as XmlSerializer reads them; nothing here
  /// trims or normalises them.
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
}

namespace WelroLio.Core.Serialization {
 
 
 /// <summary>
 /// Groups five optional single children and has no attributes or text of its own. An instance
 /// whose five fields are all null serializes as an empty quark_format element.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="quark_format", IsNullable=false)]
 public class quark_format {
  
  /// <summary>
  /// Each child appears at most once and is written only while its field is non-null. IsNullable
  /// false means no xsi:nil placeholder is written for a missing child.
  /// </summary>
  [System.Xml.Serialization.XmlElementAttribute("name_format", Type=typeof(name_format), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public name_format __name_format;

  [System.Xml.Serialization.XmlElementAttribute("library_identifier", Type=typeof(library_identifier), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public library_identifier __library_identifier;


  [System.Xml.Serialization.XmlElementAttribute("default_color_space", Type=typeof(default_color_space), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public default_color_space __default_color_space;


  [System.Xml.Serialization.XmlElementAttribute("color_usage_recommendation", Type=typeof(color_usage_recommendation), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public color_usage_recommendation __color_usage_recommendation;

  [System.Xml.Serialization.XmlElementAttribute("ui_spec", Type=typeof(ui_spec), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public ui_spec __ui_spec;


  /// <summary>
  /// Reading any of these five getters creates the child and makes it appear in the output. For
  /// example, reading ui_spec on a new quark_format and then serializing writes a ui_spec element
  /// inside it.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public name_format name_format {
   get {
    if (__name_format == null) {
     __name_format = new name_format();
    }
    
    return __name_format;
   }
   // A null assignment drops the name_format element from the output until the getter recreates
   // it.
   set {
    __name_format = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public library_identifier library_identifier {
   get {
    if (__library_identifier == null) {
     __library_identifier = new library_identifier();
    }
    
    return __library_identifier;
   }
   set {
    __library_identifier = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public default_color_space default_color_space {
   get {
    if (__default_color_space == null) {
     __default_color_space = new default_color_space();
    }
    
    return __default_color_space;
   }
   set {
    __default_color_space = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public color_usage_recommendation color_usage_recommendation {
   get {
    if (__color_usage_recommendation == null) {
     __color_usage_recommendation = new color_usage_recommendation();
    }
    
    return __color_usage_recommendation;
   }
   set {
    __color_usage_recommendation = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public ui_spec ui_spec {
   get {
    if (__ui_spec == null) {
     __ui_spec = new ui_spec();
    }
    
    return __ui_spec;
   }
   set {
    __ui_spec = value;
   }
  }
 }

}

namespace WelroLio.Core.Serialization {
 
 
 /// <summary>
 /// Describes the data part of a section: comment children, the field and set counts, the
 /// data_format child and the table. The counts are independent strings, and nothing in this class
 /// compares them with data_format or table.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="cgats17.data_section_data", IsNullable=false)]
 public class cgats17_data_section_data {
  

  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;


   /// <summary>
   /// Comments here are child elements collected like the header's, and empty by default on first
   /// read.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("comment", Type=typeof(comment), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public commentCollection __commentCollection;


   /// <summary>
   /// A single element using the number_of_fields class above. Like every single child here, it is
   /// written only while non-null.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("number_of_fields", Type=typeof(number_of_fields), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public number_of_fields __number_of_fields;

   [System.Xml.Serialization.XmlElementAttribute("data_format", Type=typeof(data_format), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public data_format __data_format;


   [System.Xml.Serialization.XmlElementAttribute("number_of_sets", Type=typeof(number_of_sets), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public number_of_sets __number_of_sets;


   /// <summary>
   /// A single table child; its type's content is not handled by this class, which only stores the
   /// reference.
   /// </summary>
   [System.Xml.Serialization.XmlElementAttribute("table", Type=typeof(table), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public table __table;
  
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
  /// Same create-on-read pattern as in the header. An empty collection adds no comment elements to
  /// the output.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public commentCollection commentCollection {
   get {
    if (__commentCollection == null) {
     __commentCollection = new commentCollection();
    }
    
    return __commentCollection;
   }
   set {
    __commentCollection = value;
   }
  }
  
  /// <summary>
  /// Reading this getter on an instance loaded from XML without a number_of_fields element creates
  /// an empty one. The next serialization then writes an empty number_of_fields element where the
  /// input had none.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public number_of_fields number_of_fields {
   get {
    if (__number_of_fields == null) {
     __number_of_fields = new number_of_fields();
    }
    
    return __number_of_fields;
   }
   set {
    __number_of_fields = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public data_format data_format {
   get {
    if (__data_format == null) {
     __data_format = new data_format();
    }
    
    return __data_format;
   }
   set {
    __data_format = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public number_of_sets number_of_sets {
   get {
    if (__number_of_sets == null) {
     __number_of_sets = new number_of_sets();
    }
    
    return __number_of_sets;
   }
   set {
    __number_of_sets = value;
   }
  }
  
  /// <summary>
  /// Like the other single children, reading table creates it if absent, which adds a table element
  /// to the output.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public table table {
   get {
    if (__table == null) {
     __table = new table();
    }
    
    return __table;
   }
   set {
    __table = value;
   }
  }
 }
}

namespace WelroLio.Core.Serialization {
 
 
 /// <summary>
 /// A leaf element with manufacturer, model and serial_number attributes plus text. Inside this
 /// class the name manufacturer refers to the string attribute property, not to the manufacturer
 /// element type that the header collects.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="instrumentation", IsNullable=false)]
 public class instrumentation {
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;
  
  /// <summary>
  /// Kept as a plain attribute string, unlike the header's manufacturer child elements, which are
  /// separate objects.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="manufacturer", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __manufacturer;
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="model", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __model;
  
  /// <summary>
  /// The serial number is kept as text, so leading zeros and letters survive a round trip exactly.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="serial_number", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __serial_number;
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __comment;
  
  [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __Value;


  /// <summary>
  /// Like the other string accessors, these pass null through. A null attribute simply drops out of
  /// the written element.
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
  public System.String manufacturer {
   get {
    return __manufacturer;
   }
   set {
    __manufacturer = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public System.String model {
   get {
    return __model;
   }
   set {
    __model = value;
   }
  }
  
  [System.Xml.Serialization.XmlIgnore]
  public System.String serial_number {
   get {
    return __serial_number;
   }
   set {
    __serial_number = value;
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
  /// The element text, independent of the four attributes above; it may be set while they are null
  /// and the other way round.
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
}

namespace WelroLio.Core.Serialization {
 
 
 /// <summary>
 /// year and month are attributes mapped as strings, not numbers. A month of "03" therefore
 /// round-trips as "03" rather than 3, and out-of-range values such as "13" are accepted without
 /// checks.
 /// </summary>
 [Serializable()]
 [System.Xml.Serialization.XmlRootAttribute(ElementName="prod_date", IsNullable=false)]
 public class prod_date {
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __id;
  
  /// <summary>
  /// DataType string means the serializer neither parses nor range-checks this value.
  /// </summary>
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="year", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __year;
  
  [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="month", DataType="string")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public System.String __month;
  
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
  
  /// <summary>
  /// Returns the year exactly as read from the attribute, or null when the attribute was absent.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public System.String year {
   get {
    return __year;
   }
   set {
    __year = value;
   }
  }
  
  /// <summary>
  /// No link to year is enforced: either attribute may be set alone, and each is written only when
  /// non-null.
  /// </summary>
  [System.Xml.Serialization.XmlIgnore]
  public System.String month {
   get {
    return __month;
   }
   set {
    __month = value;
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
  /// The text content of prod_date, stored separately from the year and month attributes.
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
}
