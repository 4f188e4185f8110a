using NJsonSchema;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Makes a JSON schema from a sample message that accepts only messages of the sample's
    /// shape: every property of every object is required and no others are allowed.
    /// </summary>
    public class StrictJsonSchemaGenerator
    {
        public JsonSchema Generate(string sampleJson)
        {
            var schema = JsonSchema.FromSampleJson(sampleJson);
            MakeStrict(schema);
            foreach (var definition in schema.Definitions.Values)
                MakeStrict(definition);
            return schema;
        }

        private void MakeStrict(JsonSchema schema)
        {
            if (schema == null)
                return;
            if (schema.Properties.Count > 0)
            {
                schema.AllowAdditionalProperties = false;
                foreach (var property in schema.Properties)
                {
                    schema.RequiredProperties.Add(property.Key);
                    MakeStrict(property.Value);
                }
            }
            MakeStrict(schema.Item);
        }
    }
}
