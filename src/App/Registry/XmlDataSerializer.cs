/*
 * Wraps XmlSerializer so that objects implementing ISerialization are told before and after they
 * are written and after they are read. Unknown elements, attributes and nodes, and unreferenced
 * objects, can also be written to the diagnostic log. Every constructor records the target type
 * and subscribes the four event handlers, and Dispose removes them again. Logging stays off until
 * TraceEvents is set to true, so by default unknown content is skipped as the base serializer
 * skips it. A static helper checks, without deserializing, whether an XML string's root element is
 * named after a given type.
 */
using GalvoNex.OnlineInstaller;
using Literals;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace App.Registry
{
    /// <summary>
    /// XmlSerializer that calls ISerialization hooks on the value, or on each item of a collection,
    /// around serialization and after deserialization, and can log unknown XML content. The hooks
    /// run only through the overloads declared here; a call through an XmlSerializer reference
    /// reaches the base overloads and skips them.
    /// </summary>
    public class XmlDataSerializer : XmlSerializer, IDisposable
    {
        /// <summary>
        /// Text for the UTF-8 XML declaration and for the xsi and xsd namespace declarations that
        /// XmlSerializer writes by default.
        /// </summary>
        public const string XmlDeclaration = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        public const string XmlNamespaceDeclarations = "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"";
        /// <summary>
        /// Backing field for SerializedType; it is set in every constructor and used as the type
        /// name in each log message.
        /// </summary>
        private Type _type = null;
        private bool _detailLoggingEnabled = false;
        /// <summary>
        /// Protected so that subclasses overriding Dispose(bool) can see it; it keeps cleanup from
        /// running twice.
        /// </summary>
        protected bool disposed = false;

        /// <summary>
        /// Constructors without an XmlAttributeOverrides argument use the shared
        /// XmlSerializerHelper.XmlOverrides; overloads that take overrides use the caller's
        /// instead.
        /// </summary>
        public XmlDataSerializer(Type type)
            : base(type, XmlSerializerHelper.XmlOverrides)
        {
            SerializedType = type;
            RegisterEventHandlers();
        }

        /// <summary>
        /// The root attribute replaces the root element name and namespace that the type would
        /// otherwise get.
        /// </summary>
        public XmlDataSerializer(Type type, XmlRootAttribute root)
            : base(type, XmlSerializerHelper.XmlOverrides, null, root, null)
        {
            SerializedType = type;
            RegisterEventHandlers();
        }

        /// <summary>
        /// extraTypes names the further types, such as derived classes, that the serializer must be
        /// able to write and read.
        /// </summary>
        public XmlDataSerializer(Type type, Type[] extraTypes)
            : base(type, XmlSerializerHelper.XmlOverrides, extraTypes, null, null)
        {
            SerializedType = type;
            RegisterEventHandlers();
        }

        public XmlDataSerializer(Type type, XmlAttributeOverrides overrides)
            : base(type, overrides)
        {
            SerializedType = type;
            RegisterEventHandlers();
        }

        /// <summary>
        /// defaultNamespace applies to every element that has no namespace of its own.
        /// </summary>
        public XmlDataSerializer(Type type, string defaultNamespace)
            : base(type, XmlSerializerHelper.XmlOverrides, null, null, defaultNamespace)
        {
            SerializedType = type;
            RegisterEventHandlers();
        }

        public XmlDataSerializer(Type type, XmlAttributeOverrides overrides, Type[] extraTypes, XmlRootAttribute root, string defaultNamespace)
            : base(type, overrides, extraTypes, root, defaultNamespace)
        {
            SerializedType = type;
            RegisterEventHandlers();
        }

        public XmlDataSerializer(Type type, XmlAttributeOverrides overrides, Type[] extraTypes, XmlRootAttribute root, string defaultNamespace, string location)
            : base(type, overrides, extraTypes, root, defaultNamespace, location)
        {
            SerializedType = type;
            RegisterEventHandlers();
        }

        /// <summary>
        /// If base.Serialize throws, OnSerialized is never called, so an object changed in
        /// OnSerializing stays in that state.
        /// </summary>
        public new void Serialize(TextWriter writer, object value)
        {
            NotifySerializing(value);
            base.Serialize(writer, value);
            NotifySerialized(value);
        }

        public new void Serialize(TextWriter writer, object value, XmlSerializerNamespaces namespaces)
        {
            NotifySerializing(value);
            base.Serialize(writer, value, namespaces);
            NotifySerialized(value);
        }

        public new void Serialize(XmlWriter writer, object value)
        {
            NotifySerializing(value);
            base.Serialize(writer, value);
            NotifySerialized(value);
        }

        public new void Serialize(XmlWriter writer, object value, XmlSerializerNamespaces namespaces)
        {
            NotifySerializing(value);
            base.Serialize(writer, value, namespaces);
            NotifySerialized(value);
        }

        public new void Serialize(XmlWriter writer, object value, XmlSerializerNamespaces namespaces, string encodingStyle)
        {
            NotifySerializing(value);
            base.Serialize(writer, value, namespaces, encodingStyle);
            NotifySerialized(value);
        }

        public new void Serialize(XmlWriter writer, object value, XmlSerializerNamespaces namespaces, string encodingStyle, string id)
        {
            NotifySerializing(value);
            base.Serialize(writer, value, namespaces, encodingStyle, id);
            NotifySerialized(value);
        }

        public new void Serialize(Stream stream, object value)
        {
            NotifySerializing(value);
            base.Serialize(stream, value);
            NotifySerialized(value);
        }

        public new void Serialize(Stream stream, object value, XmlSerializerNamespaces namespaces)
        {
            NotifySerializing(value);
            base.Serialize(stream, value, namespaces);
            NotifySerialized(value);
        }

        /// <summary>
        /// OnDeserialized runs on the finished result; a null result matches neither test in
        /// NotifyDeserialized, so nothing is called.
        /// </summary>
        public new object Deserialize(Stream stream)
        {
            object result = base.Deserialize(stream);
            NotifyDeserialized(result);
            return result;
        }

        public new object Deserialize(XmlReader reader)
        {
            object result = base.Deserialize(reader);
            NotifyDeserialized(result);
            return result;
        }

        public new object Deserialize(XmlReader reader, string encodingStyle)
        {
            object result = base.Deserialize(reader, encodingStyle);
            NotifyDeserialized(result);
            return result;
        }

        public new object Deserialize(XmlReader reader, XmlDeserializationEvents events)
        {
            object result = base.Deserialize(reader, events);
            NotifyDeserialized(result);
            return result;
        }

        public new object Deserialize(TextReader reader)
        {
            object result = base.Deserialize(reader);
            NotifyDeserialized(result);
            return result;
        }

        public new object Deserialize(XmlReader reader, string encodingStyle, XmlDeserializationEvents events)
        {
            object result = base.Deserialize(reader, encodingStyle, events);
            NotifyDeserialized(result);
            return result;
        }

        /// <summary>
        /// IEnumerable&lt;object&gt; matches collections of reference types through covariance, and
        /// then only the items are notified, never the collection itself, even if it implements
        /// ISerialization. A List&lt;int&gt; does not match and is not notified. Null items fail
        /// the is test and are skipped.
        /// </summary>
        public void NotifySerializing(object value)
        {
            if (value is IEnumerable<object>)
            {
                foreach (object item in (IEnumerable<object>)value)
                {
                    if (item is ISerialization)
                        ((ISerialization)item).OnSerializing();
                }
            }
            else if (value is ISerialization)
            {
                ((ISerialization)value).OnSerializing();
            }
        }

        /// <summary>
        /// Mirrors NotifySerializing, but calls OnSerialized after the base serializer has finished
        /// writing.
        /// </summary>
        public void NotifySerialized(object value)
        {
            if (value is IEnumerable<object>)
            {
                foreach (object item in (IEnumerable<object>)value)
                {
                    if (item is ISerialization)
                        ((ISerialization)item).OnSerialized();
                }
            }
            else if (value is ISerialization)
            {
                ((ISerialization)value).OnSerialized();
            }
        }

        /// <summary>
        /// For a deserialized collection each ISerialization item gets OnDeserialized, in
        /// enumeration order.
        /// </summary>
        public void NotifyDeserialized(object value)
        {
            if (value is IEnumerable<object>)
            {
                foreach (object item in (IEnumerable<object>)value)
                {
                    if (item is ISerialization)
                        ((ISerialization)item).OnDeserialized();
                }
            }
            else if (value is ISerialization)
            {
                ((ISerialization)value).OnDeserialized();
            }
        }

        /// <summary>
        /// A text test made without parsing. Blank input returns false. Otherwise the text must
        /// start with the opening form of the type's Name or FullName and either end with the
        /// matching closing form or use the other terminator. For generic types Name includes the
        /// arity suffix, such as List`1.
        /// </summary>
        public static bool HasRootElementFor<T>(string xml)
        {
            if (StringExtensions.IsBlank(xml))
                return false;

            string name = typeof(T).Name;
            string fullName = typeof(T).FullName;
            // Normalizes the text so the root tag comes first: one resource string is replaced by
            // another, the text is trimmed, and a leading resource prefix is removed under
            // current-culture comparison.
            string text = StringExtensions.TrimPrefix(xml.Replace(StringResources.Resource14(), StringResources.Resource15()).Trim(), StringResources.Resource16(), StringComparison.CurrentCulture).Trim();

            // StartsWith and EndsWith without a comparison argument use current-culture rules.
            if ((text.StartsWith(StringResources.Resource17() + name + StringResources.Resource18()) && text.EndsWith(StringResources.Resource19() + name + StringResources.Resource18()))
                || text.StartsWith(StringResources.Resource17() + name + StringResources.Resource20())
                || (text.StartsWith(StringResources.Resource17() + fullName + StringResources.Resource18()) && text.EndsWith(StringResources.Resource19() + fullName + StringResources.Resource18()))
                || text.StartsWith(StringResources.Resource17() + fullName + StringResources.Resource20()))
                return true;

            return false;
        }

        /// <summary>
        /// The setter is private, so the value is always the type given to the constructor.
        /// </summary>
        public Type SerializedType
        {
            get { return _type; }
            private set { _type = value; }
        }

        /// <summary>
        /// Subscribes once per instance; Dispose(true) removes the same four handlers.
        /// </summary>
        private void RegisterEventHandlers()
        {
            UnknownElement += OnUnknownElement;
            UnknownAttribute += OnUnknownAttribute;
            UnknownNode += OnUnknownNode;
            UnreferencedObject += OnUnreferencedObject;
        }

        /// <summary>
        /// The handlers read this on every event, so tracing can be turned on or off between calls
        /// on the same instance.
        /// </summary>
        public bool TraceEvents
        {
            get { return _detailLoggingEnabled; }
            set { _detailLoggingEnabled = value; }
        }

        /// <summary>
        /// The message has the serialized type, then the object text if any, then the escaped id
        /// when it has text.
        /// </summary>
        private void OnUnreferencedObject(object sender, UnreferencedObjectEventArgs e)
        {
            if (TraceEvents)
            {
                string message = StringResources.Resource21() + StringExtensions.ToAltQuoted(SerializedType.FullName);
                if (e.UnreferencedObject != null)
                    message = message + StringResources.Resource22() + StringExtensions.ToAltQuoted(Convert.ToString(e.UnreferencedObject));
                if (StringExtensions.HasText(e.UnreferencedId))
                    message = message + StringResources.Resource23() + StringExtensions.ToEscapedLiteral(Convert.ToString(e.UnreferencedId));
                DiagnosticLog.Write(message);
            }
        }

        /// <summary>
        /// Also records the node type, its name and the line and position reported for it.
        /// </summary>
        private void OnUnknownNode(object sender, XmlNodeEventArgs e)
        {
            if (TraceEvents)
            {
                string message = StringResources.Resource21() + StringExtensions.ToAltQuoted(SerializedType.FullName);
                if (e.ObjectBeingDeserialized != null)
                    message = message + StringResources.Resource24() + StringExtensions.ToEscapedLiteral(Convert.ToString(e.ObjectBeingDeserialized)) + StringResources.Resource25() + StringExtensions.ToAltQuoted(e.ObjectBeingDeserialized.GetType().FullName);
                message = message + StringResources.Resource26() + e.NodeType.ToString() + StringResources.Resource27() + StringExtensions.ToAltQuoted(e.Name) + StringResources.Resource28() + e.LineNumber.ToString() + StringResources.Resource29() + e.LinePosition.ToString();
                DiagnosticLog.Write(message);
            }
        }

        /// <summary>
        /// Records the object being filled, its type and the reported line and position.
        /// </summary>
        private void OnUnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            if (TraceEvents)
            {
                string message = StringResources.Resource21() + StringExtensions.ToAltQuoted(SerializedType.FullName);
                if (e.ObjectBeingDeserialized != null)
                    message = message + StringResources.Resource24() + StringExtensions.ToEscapedLiteral(Convert.ToString(e.ObjectBeingDeserialized)) + StringResources.Resource25() + StringExtensions.ToAltQuoted(e.ObjectBeingDeserialized.GetType().FullName);
                message = message + StringResources.Resource28() + e.LineNumber.ToString() + StringResources.Resource29() + e.LinePosition.ToString();
                DiagnosticLog.Write(message);
            }
        }

        /// <summary>
        /// Records the type of the object being filled, the element text with its type, and the
        /// reported location.
        /// </summary>
        private void OnUnknownElement(object sender, XmlElementEventArgs e)
        {
            if (TraceEvents)
            {
                string message = StringResources.Resource21() + StringExtensions.ToAltQuoted(SerializedType.FullName);
                if (e.ObjectBeingDeserialized != null)
                    message = message + StringResources.Resource30() + StringExtensions.ToAltQuoted(e.ObjectBeingDeserialized.GetType().FullName);
                if (e.Element != null)
                    message = message + StringResources.Resource31() + StringExtensions.ToAltQuoted(Convert.ToString(e.Element)) + StringResources.Resource25() + StringExtensions.ToAltQuoted(e.Element.GetType().FullName);
                message = message + StringResources.Resource28() + e.LineNumber.ToString() + StringResources.Resource29() + e.LinePosition.ToString();
                DiagnosticLog.Write(message);
            }
        }

        /// <summary>
        /// Pass straight to the base; the ISerialization calls happen only in the public overloads
        /// above.
        /// </summary>
        protected override void Serialize(object value, XmlSerializationWriter writer)
        {
            base.Serialize(value, writer);
        }

        protected override object Deserialize(XmlSerializationReader reader)
        {
            return base.Deserialize(reader);
        }

        /// <summary>
        /// The finalizer path calls Dispose(false), which only sets the flag; handlers are removed
        /// only through Dispose().
        /// </summary>
        ~XmlDataSerializer()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call finds the flag set and does nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    UnknownElement -= OnUnknownElement;
                    UnknownAttribute -= OnUnknownAttribute;
                    UnknownNode -= OnUnknownNode;
                    UnreferencedObject -= OnUnreferencedObject;
                }
                disposed = true;
            }
        }
    }
}
