/*
 * Defines XML-serializable types for the CGATS model: typed ArrayList collections, plus element
 * classes whose public double-underscore fields carry the XmlSerializer mappings while same-named
 * XmlIgnore properties pass straight through to them. Every collection casts to object to reach
 * the untyped ArrayList members and casts back on read, so its typed members only take and return
 * one element type, while the inherited untyped members still accept any object. name_format wraps
 * a lazily created name_field_infoCollection and exposes list-style access to it. sample_backing,
 * filter and table_descriptor each map an id attribute, a comment attribute and the element's text
 * content.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace WelroLio.Core.Serialization{


/// <summary>
/// Typed wrapper over ArrayList holding filter items. Only typed Add, Insert, Remove and an indexer
/// are added, so inherited members such as Add(object) remain reachable through an ArrayList
/// reference. Serializable allows binary formatting, and EditorBrowsable Advanced hides the class
/// from IntelliSense when advanced members are filtered out.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class filterCollection : System.Collections.ArrayList {
    /// <summary>
    /// Appends the item and returns that same reference, so a caller can keep filling it in. The
    /// cast to object makes overload resolution pick ArrayList.Add(object); without the cast the
    /// call would bind back to this method and recurse until the stack overflows. Null and
    /// duplicates are accepted, as ArrayList allows both.
    /// </summary>
    public filter Add(filter obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    /// <summary>
    /// Builds a filter with its parameterless constructor, appends it through the typed Add above
    /// and returns it so the caller can set its values afterwards.
    /// </summary>
    public filter Add() {
        return this.Add(new filter());
    }
    
    /// <summary>
    /// Forwards to ArrayList.Insert, where index may run from 0 to Count inclusive; Count appends,
    /// and anything outside that range throws ArgumentOutOfRangeException. The object cast again
    /// keeps the call from binding to this overload.
    /// </summary>
    public void Insert(int index, filter obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    /// <summary>
    /// Removes only the first element that Equals the argument and shifts later elements down by
    /// one. If nothing matches, the list is left unchanged and no exception is thrown.
    /// </summary>
    public void Remove(filter obj) {
        this.Remove(((object)(obj)));
    }
    
    /// <summary>
    /// Hides ArrayList's object indexer with a typed one; valid indexes run from 0 to Count - 1,
    /// and anything else throws ArgumentOutOfRangeException.
    /// </summary>
    public filter this[int index] {
        get {
            // The cast throws InvalidCastException if an element of another type was stored
            // through the untyped ArrayList members.
            return ((filter)(base[index]));
        }
        // Replaces the element in place without changing Count; because the parameter is typed,
        // only a filter or null can go in through this path.
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Same typed ArrayList pattern as filterCollection, holding measurement_geometry items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class measurement_geometryCollection : System.Collections.ArrayList {
    public measurement_geometry Add(measurement_geometry obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    /// <summary>
    /// On an empty collection this returns a new measurement_geometry that now sits at index 0, and
    /// Count goes from 0 to 1.
    /// </summary>
    public measurement_geometry Add() {
        return this.Add(new measurement_geometry());
    }
    
    public void Insert(int index, measurement_geometry obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(measurement_geometry obj) {
        this.Remove(((object)(obj)));
    }
    
    public measurement_geometry this[int index] {
        get {
            return ((measurement_geometry)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of table_name items, built the same way as the collections above.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class table_nameCollection : System.Collections.ArrayList {
    public table_name Add(table_name obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public table_name Add() {
        return this.Add(new table_name());
    }
    
    /// <summary>
    /// Inserting shifts later items up: with [a, b], Insert(1, c) gives [a, c, b], and
    /// Insert(Count, x) behaves like Add.
    /// </summary>
    public void Insert(int index, table_name obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    /// <summary>
    /// Remove(null) removes the first null entry, which the typed Add also lets in.
    /// </summary>
    public void Remove(table_name obj) {
        this.Remove(((object)(obj)));
    }
    
    public table_name this[int index] {
        get {
            return ((table_name)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of keyword items following the same casting pattern.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class keywordCollection : System.Collections.ArrayList {
    /// <summary>
    /// Returns the item rather than the index that ArrayList.Add reports; right after the call, the
    /// item sits at Count - 1.
    /// </summary>
    public keyword Add(keyword obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public keyword Add() {
        return this.Add(new keyword());
    }
    
    public void Insert(int index, keyword obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(keyword obj) {
        this.Remove(((object)(obj)));
    }
    
    public keyword this[int index] {
        get {
            return ((keyword)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of cgats17_data_section items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class cgats17_data_sectionCollection : System.Collections.ArrayList {
    public cgats17_data_section Add(cgats17_data_section obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public cgats17_data_section Add() {
        return this.Add(new cgats17_data_section());
    }
    
    public void Insert(int index, cgats17_data_section obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(cgats17_data_section obj) {
        this.Remove(((object)(obj)));
    }
    
    /// <summary>
    /// An index of -1 or Count throws ArgumentOutOfRangeException from the base indexer before any
    /// cast is tried.
    /// </summary>
    public cgats17_data_section this[int index] {
        get {
            return ((cgats17_data_section)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of colorant items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class colorantCollection : System.Collections.ArrayList {
    public colorant Add(colorant obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    /// <summary>
    /// The new colorant comes from its parameterless constructor, so whatever that constructor sets
    /// is in place before the caller sees the item.
    /// </summary>
    public colorant Add() {
        return this.Add(new colorant());
    }
    
    public void Insert(int index, colorant obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(colorant obj) {
        this.Remove(((object)(obj)));
    }
    
    public colorant this[int index] {
        get {
            return ((colorant)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of td items; its typed members add no checks beyond ArrayList's own.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class tdCollection : System.Collections.ArrayList {
    public td Add(td obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public td Add() {
        return this.Add(new td());
    }
    
    public void Insert(int index, td obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    /// <summary>
    /// Matching uses td's Equals, so which entry is removed depends on that type's equality.
    /// </summary>
    public void Remove(td obj) {
        this.Remove(((object)(obj)));
    }
    
    public td this[int index] {
        get {
            return ((td)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of serial items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class serialCollection : System.Collections.ArrayList {
    public serial Add(serial obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public serial Add() {
        return this.Add(new serial());
    }
    
    /// <summary>
    /// Insert at an index greater than Count throws, even on an empty list, where only index 0 is
    /// accepted.
    /// </summary>
    public void Insert(int index, serial obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(serial obj) {
        this.Remove(((object)(obj)));
    }
    
    public serial this[int index] {
        get {
            return ((serial)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of target_type items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class target_typeCollection : System.Collections.ArrayList {
    public target_type Add(target_type obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public target_type Add() {
        return this.Add(new target_type());
    }
    
    public void Insert(int index, target_type obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(target_type obj) {
        this.Remove(((object)(obj)));
    }
    
    public target_type this[int index] {
        get {
            return ((target_type)(base[index]));
        }
        // Assigning null stores a null entry, which the getter then returns as null rather than
        // failing the cast.
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of polarization items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class polarizationCollection : System.Collections.ArrayList {
    public polarization Add(polarization obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    /// <summary>
    /// Each call appends a new, separate polarization, so two calls raise Count by 2.
    /// </summary>
    public polarization Add() {
        return this.Add(new polarization());
    }
    
    public void Insert(int index, polarization obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(polarization obj) {
        this.Remove(((object)(obj)));
    }
    
    public polarization this[int index] {
        get {
            return ((polarization)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of manufacturer items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class manufacturerCollection : System.Collections.ArrayList {
    public manufacturer Add(manufacturer obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public manufacturer Add() {
        return this.Add(new manufacturer());
    }
    
    public void Insert(int index, manufacturer obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    /// <summary>
    /// Removing an item that is not present is a silent no-op.
    /// </summary>
    public void Remove(manufacturer obj) {
        this.Remove(((object)(obj)));
    }
    
    public manufacturer this[int index] {
        get {
            return ((manufacturer)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of data_format_identifier items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class data_format_identifierCollection : System.Collections.ArrayList {
    public data_format_identifier Add(data_format_identifier obj) {
        // The returned value is the argument itself, which allows chained code such as setting
        // fields on the result.
        this.Add(((object)(obj)));
        return obj;
    }
    
    public data_format_identifier Add() {
        return this.Add(new data_format_identifier());
    }
    
    public void Insert(int index, data_format_identifier obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(data_format_identifier obj) {
        this.Remove(((object)(obj)));
    }
    
    public data_format_identifier this[int index] {
        get {
            return ((data_format_identifier)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of print_conditions items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class print_conditionsCollection : System.Collections.ArrayList {
    public print_conditions Add(print_conditions obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public print_conditions Add() {
        return this.Add(new print_conditions());
    }
    
    /// <summary>
    /// Insert at 0 moves every existing item one position later.
    /// </summary>
    public void Insert(int index, print_conditions obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(print_conditions obj) {
        this.Remove(((object)(obj)));
    }
    
    public print_conditions this[int index] {
        get {
            return ((print_conditions)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// The list type that name_format serializes. Items added here are written as name_field_info
/// children of that element.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class name_field_infoCollection : System.Collections.ArrayList {
    public name_field_info Add(name_field_info obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public name_field_info Add() {
        return this.Add(new name_field_info());
    }
    
    /// <summary>
    /// Forwards to ArrayList.Insert through the object cast, like the other collections.
    /// </summary>
    public void Insert(int index, name_field_info obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(name_field_info obj) {
        this.Remove(((object)(obj)));
    }
    
    public name_field_info this[int index] {
        get {
            return ((name_field_info)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Holds table_descriptor objects, the element type defined further down with id, comment and text
/// content.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class table_descriptorCollection : System.Collections.ArrayList {
    public table_descriptor Add(table_descriptor obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public table_descriptor Add() {
        return this.Add(new table_descriptor());
    }
    
    public void Insert(int index, table_descriptor obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(table_descriptor obj) {
        this.Remove(((object)(obj)));
    }
    
    public table_descriptor this[int index] {
        get {
            return ((table_descriptor)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of instrumentation items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class instrumentationCollection : System.Collections.ArrayList {
    public instrumentation Add(instrumentation obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public instrumentation Add() {
        return this.Add(new instrumentation());
    }
    
    public void Insert(int index, instrumentation obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(instrumentation obj) {
        this.Remove(((object)(obj)));
    }
    
    /// <summary>
    /// Reading through an ArrayList reference instead skips this cast and returns a plain object.
    /// </summary>
    public instrumentation this[int index] {
        get {
            return ((instrumentation)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of measurement_source items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class measurement_sourceCollection : System.Collections.ArrayList {
    public measurement_source Add(measurement_source obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public measurement_source Add() {
        return this.Add(new measurement_source());
    }
    
    public void Insert(int index, measurement_source obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(measurement_source obj) {
        this.Remove(((object)(obj)));
    }
    
    public measurement_source this[int index] {
        get {
            return ((measurement_source)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of computational_parameter items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class computational_parameterCollection : System.Collections.ArrayList {
    public computational_parameter Add(computational_parameter obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public computational_parameter Add() {
        return this.Add(new computational_parameter());
    }
    
    public void Insert(int index, computational_parameter obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(computational_parameter obj) {
        this.Remove(((object)(obj)));
    }
    
    public computational_parameter this[int index] {
        get {
            return ((computational_parameter)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of prod_date items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class prod_dateCollection : System.Collections.ArrayList {
    public prod_date Add(prod_date obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public prod_date Add() {
        return this.Add(new prod_date());
    }
    
    public void Insert(int index, prod_date obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(prod_date obj) {
        this.Remove(((object)(obj)));
    }
    
    public prod_date this[int index] {
        get {
            return ((prod_date)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of weighting_function items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class weighting_functionCollection : System.Collections.ArrayList {
    public weighting_function Add(weighting_function obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public weighting_function Add() {
        return this.Add(new weighting_function());
    }
    
    public void Insert(int index, weighting_function obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(weighting_function obj) {
        this.Remove(((object)(obj)));
    }
    
    public weighting_function this[int index] {
        get {
            return ((weighting_function)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of field_info items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class field_infoCollection : System.Collections.ArrayList {
    public field_info Add(field_info obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public field_info Add() {
        return this.Add(new field_info());
    }
    
    public void Insert(int index, field_info obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(field_info obj) {
        this.Remove(((object)(obj)));
    }
    
    public field_info this[int index] {
        get {
            return ((field_info)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Holds sample_backing objects, the element type defined below with id, comment and text content.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class sample_backingCollection : System.Collections.ArrayList {
    public sample_backing Add(sample_backing obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public sample_backing Add() {
        return this.Add(new sample_backing());
    }
    
    public void Insert(int index, sample_backing obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(sample_backing obj) {
        this.Remove(((object)(obj)));
    }
    
    public sample_backing this[int index] {
        get {
            return ((sample_backing)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of cgats17_data_section_data items.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class cgats17_data_section_dataCollection : System.Collections.ArrayList {
    public cgats17_data_section_data Add(cgats17_data_section_data obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public cgats17_data_section_data Add() {
        return this.Add(new cgats17_data_section_data());
    }
    
    public void Insert(int index, cgats17_data_section_data obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(cgats17_data_section_data obj) {
        this.Remove(((object)(obj)));
    }
    
    public cgats17_data_section_data this[int index] {
        get {
            return ((cgats17_data_section_data)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of tr items, built like the other collections.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class trCollection : System.Collections.ArrayList {
    public tr Add(tr obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public tr Add() {
        return this.Add(new tr());
    }
    
    public void Insert(int index, tr obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(tr obj) {
        this.Remove(((object)(obj)));
    }
    
    public tr this[int index] {
        get {
            return ((tr)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of comment-typed items. This is a separate thing from the comment attribute string on
/// the element classes below.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class commentCollection : System.Collections.ArrayList {
    public comment Add(comment obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public comment Add() {
        return this.Add(new comment());
    }
    
    public void Insert(int index, comment obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(comment obj) {
        this.Remove(((object)(obj)));
    }
    
    public comment this[int index] {
        get {
            return ((comment)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Typed list of material items, the last of the collections built on this pattern.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.SerializableAttribute()]
public class materialCollection : System.Collections.ArrayList {
    public material Add(material obj) {
        this.Add(((object)(obj)));
        return obj;
    }
    
    public material Add() {
        return this.Add(new material());
    }
    
    public void Insert(int index, material obj) {
        this.Insert(index, ((object)(obj)));
    }
    
    public void Remove(material obj) {
        this.Remove(((object)(obj)));
    }
    
    public material this[int index] {
        get {
            return ((material)(base[index]));
        }
        set {
            base[index] = value;
        }
    }
}

/// <summary>
/// Root element name_format. Its only serialized content is the name_field_info list, and the
/// members below give list-style access to that same list. IsNullable=false means the root is not
/// written with xsi:nil.
/// </summary>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlRootAttribute(ElementName="name_format", IsNullable=false)]
public class name_format {
    
    /// <summary>
    /// The member XmlSerializer actually maps. Type tells it that each ArrayList item is a
    /// name_field_info, and the items are written as repeated name_field_info elements directly
    /// under name_format, with no wrapping element. The field may be null until the property below
    /// is first read.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(Type=typeof(name_field_info), ElementName="name_field_info", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public name_field_infoCollection __name_field_infoCollection;
    
    /// <summary>
    /// DispId -4 is the COM DISPID_NEWENUM value, so COM clients can enumerate the list. In C#,
    /// this public GetEnumerator also lets foreach iterate a name_format directly. Changing the
    /// list during enumeration makes the next MoveNext throw InvalidOperationException.
    /// </summary>
    [System.Runtime.InteropServices.DispId(-4)]
    public System.Collections.IEnumerator GetEnumerator() {
        return this.name_field_infoCollection.GetEnumerator();
    }
    
    public name_field_info Add(name_field_info obj) {
        // Goes through the lazy property, so the first Add creates the collection.
        return this.name_field_infoCollection.Add(obj);
    }
    
    // Accessor for collection
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public name_field_info this[int index] {
        // Read-only here; to replace an item, use the setter of name_field_infoCollection's
        // indexer.
        get {
            return this.name_field_infoCollection[index];
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public int Count {
        get {
            // On a fresh instance this creates the empty list and returns 0, instead of failing on
            // a null field.
            return this.name_field_infoCollection.Count;
        }
    }
    
    public void Clear() {
        // Empties the existing collection object rather than replacing it, so references obtained
        // earlier see it empty too.
        this.name_field_infoCollection.Clear();
    }
    
    public name_field_info Remove(
                int index) {
        // The item is fetched by index but removed by value, and ArrayList.Remove drops the first
        // equal element. With [a, b, a], Remove(2) returns a but removes index 0, leaving [b, a].
        // An out-of-range index throws here, before anything is removed.
        name_field_info tempObj = this.name_field_infoCollection[index];
        this.name_field_infoCollection.Remove(tempObj);
        return tempObj;
    }
    
    public void Remove(object obj) {
        // Accepts any object; a non-matching or wrong-typed argument leaves the list unchanged.
        this.name_field_infoCollection.Remove(obj);
    }

    /// <summary>
    /// XmlIgnore leaves the backing field as the only member the serializer maps for this list.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public name_field_infoCollection name_field_infoCollection {
        get {
            // Lazy creation lets every member above assume a non-null list.
            if ((this.__name_field_infoCollection == null)) {
                this.__name_field_infoCollection = new name_field_infoCollection();
            }
            return this.__name_field_infoCollection;
        }
        set {
            // Null may be assigned; the next get then replaces it with a new empty collection
            // instead of returning null.
            this.__name_field_infoCollection = value;
        }
    }
}

/// <summary>
/// Maps to a library_identifier element that has text content and no attributes.
/// </summary>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlRootAttribute(ElementName="library_identifier", IsNullable=false)]
public class library_identifier {
    
    /// <summary>
    /// XmlText makes this string the element's text; the Value property below only passes through
    /// to it.
    /// </summary>
    [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __Value;
    
    // Value
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string Value {
        get {
            return this.__Value;
        }
        set {
            this.__Value = value;
        }
    }
}

/// <summary>
/// Element with optional id and comment attributes and text content; each property reads and writes
/// its double-underscore field directly.
/// </summary>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlRootAttribute(ElementName="sample_backing", IsNullable=false)]
public class sample_backing {
    
    /// <summary>
    /// DataType ID maps this to xs:ID. Under XML Schema, its values must be NCNames that are unique
    /// within the document, so a value such as 1 or one with a space does not qualify.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __id;
    
    /// <summary>
    /// Plain string attribute; a null value is left out when the element is written.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __comment;
    
    /// <summary>
    /// The element's text content, written between the start and end tags.
    /// </summary>
    [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __Value;
    
    // id
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string id {
        get {
            return this.__id;
        }
        set {
            this.__id = value;
        }
    }
    
    // comment
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string comment {
        get {
            return this.__comment;
        }
        set {
            this.__comment = value;
        }
    }
    
    // Value
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string Value {
        get {
            return this.__Value;
        }
        set {
            this.__Value = value;
        }
    }
}

/// <summary>
/// Same shape as sample_backing: id and comment attributes plus text content, under the element
/// name filter.
/// </summary>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlRootAttribute(ElementName="filter", IsNullable=false)]
public class filter {
    
    /// <summary>
    /// Mapped as xs:ID, so the NCName and document-wide uniqueness rules apply here as well.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __id;
    
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __comment;
    
    [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __Value;
    
    // id
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string id {
        get {
            return this.__id;
        }
        set {
            this.__id = value;
        }
    }
    
    // comment
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string comment {
        get {
            return this.__comment;
        }
        set {
            this.__comment = value;
        }
    }
    
    // Value
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string Value {
        get {
            return this.__Value;
        }
        set {
            this.__Value = value;
        }
    }
}

/// <summary>
/// Same shape again, serialized as a table_descriptor element.
/// </summary>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlRootAttribute(ElementName="table_descriptor", IsNullable=false)]
public class table_descriptor {
    
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __id;
    
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="comment", DataType="string")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __comment;
    
    /// <summary>
    /// Holds the text content; id and comment remain attributes on the same element.
    /// </summary>
    [System.Xml.Serialization.XmlTextAttribute(DataType="string")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public string __Value;
    
    // id
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string id {
        get {
            return this.__id;
        }
        set {
            this.__id = value;
        }
    }
    
    // comment
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string comment {
        get {
            return this.__comment;
        }
        set {
            this.__comment = value;
        }
    }
    
    // Value
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public string Value {
        get {
            return this.__Value;
        }
        set {
            this.__Value = value;
        }
    }
}
}
