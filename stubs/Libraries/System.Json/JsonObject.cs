// Stands in for Mono's System.Json (JsonValue, JsonPrimitive, JsonObject), over System.Text.Json.Nodes.
using System.Text.Json.Nodes;

namespace System.Json
{
	public abstract class JsonValue
	{
		internal abstract JsonNode Node { get; }

		public override string ToString()
		{
			return Node.ToJsonString();
		}

		public static implicit operator JsonValue(string value) { return new JsonPrimitive(System.Text.Json.Nodes.JsonValue.Create(value)); }
		public static implicit operator JsonValue(bool value) { return new JsonPrimitive(System.Text.Json.Nodes.JsonValue.Create(value)); }
		public static implicit operator JsonValue(int value) { return new JsonPrimitive(System.Text.Json.Nodes.JsonValue.Create(value)); }
		public static implicit operator JsonValue(long value) { return new JsonPrimitive(System.Text.Json.Nodes.JsonValue.Create(value)); }
		public static implicit operator JsonValue(float value) { return new JsonPrimitive(System.Text.Json.Nodes.JsonValue.Create(value)); }
		public static implicit operator JsonValue(double value) { return new JsonPrimitive(System.Text.Json.Nodes.JsonValue.Create(value)); }
	}

	public class JsonPrimitive : JsonValue
	{
		private readonly JsonNode m_node;

		internal JsonPrimitive(JsonNode node)
		{
			m_node = node;
		}

		internal override JsonNode Node
		{
			get { return m_node; }
		}
	}

	public class JsonObject : JsonValue
	{
		private readonly System.Text.Json.Nodes.JsonObject m_object = new System.Text.Json.Nodes.JsonObject();

		internal override JsonNode Node
		{
			get { return m_object; }
		}

		public void Add(string key, JsonValue value)
		{
			// The value is added as a deep copy, so later changes to it do not show in this
			// object, unlike System.Json, which stores the value itself.
			m_object.Add(key, value == null ? null : value.Node.DeepClone());
		}
	}
}
