// Stand-in for Nancy 1.x (Nancy.dll): model binding (Nancy.ModelBinding) and the body
// serializers that binding and content negotiation share (JSON and XML).
using System;
using System.Dynamic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Nancy.ModelBinding
{
    public static class ModuleExtensions
    {
        /// <summary>
        /// Binds the request body to a new T: XML when the content type names xml, JSON otherwise.
        /// An empty body gives a T with nothing set; a body that does not parse gives null.
        /// </summary>
        public static T Bind<T>(this NancyModule module)
        {
            return (T)Bind(module, typeof(T));
        }

        /// <summary>
        /// The bound model, made when the result is converted to the type it is assigned to.
        /// </summary>
        public static dynamic Bind(this NancyModule module)
        {
            return new DynamicBinding(module);
        }

        static object Bind(NancyModule module, Type type)
        {
            Request request = module.Context.Request;
            string body;
            using (StreamReader reader = new StreamReader(request.Body, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            if (body.Trim().Length == 0) {
                return Activator.CreateInstance(type);
            }
            try
            {
                return Serializers.IsXml(request.Headers.ContentType) ? Serializers.FromXml(body, type) : Serializers.FromJson(body, type);
            }
            catch (Exception)
            {
                return null;
            }
        }

        class DynamicBinding : DynamicObject
        {
            readonly NancyModule module;

            public DynamicBinding(NancyModule module)
            {
                this.module = module;
            }

            public override bool TryConvert(ConvertBinder binder, out object result)
            {
                result = Bind(module, binder.Type);
                return true;
            }
        }
    }
}

namespace Nancy
{
    internal static class Serializers
    {
        static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings {
            Converters = { new StringEnumConverter() }
        };

        public static bool IsXml(string mediaType)
        {
            return mediaType != null && mediaType.IndexOf("xml", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static object FromJson(string body, Type type)
        {
            return JsonConvert.DeserializeObject(body, type, JsonSettings);
        }

        public static string ToJson(object model)
        {
            return JsonConvert.SerializeObject(model, JsonSettings);
        }

        public static object FromXml(string body, Type type)
        {
            using (StringReader reader = new StringReader(body))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        public static string ToXml(object model)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(model.GetType()).Serialize(writer, model);
                return writer.ToString();
            }
        }
    }
}

namespace Nancy.Responses.Negotiation
{
    /// <summary>
    /// A model to be sent in one of the allowed media ranges.
    /// </summary>
    public class Negotiator
    {
        public Negotiator(NancyContext context)
        {
            Context = context;
        }

        public NancyContext Context { get; private set; }

        public object Model { get; private set; }

        public readonly System.Collections.Generic.List<string> AllowedMediaRanges = new System.Collections.Generic.List<string>();

        public Negotiator WithModel(object model)
        {
            Model = model;
            return this;
        }

        public Negotiator WithAllowedMediaRange(string mediaRange)
        {
            AllowedMediaRanges.Add(mediaRange);
            return this;
        }
    }
}
