/*
 * Registers two JsonFx type converters, for Vector3 and MovementData, with shared reader and
 * writer settings built once in the static constructor. Both write compact dictionaries that leave
 * out default values. MovementData nests vector dictionaries and reads them back through
 * ReadVector.
 */
using System;
using System.Collections.Generic;


using System.Linq;
using JsonFx.Json;
using UnityEngine;

public class JSONConverters
{
    public class Vector3Converter : JsonConverter
    {
        public Vector3Converter() : base()
        {
        }

        public override bool CanConvert(Type t)
        {
            return t == typeof(Vector3);
        }

        //Serialization to JSON
        public override Dictionary<string, object> WriteJson(Type type, object value)
        {
            Vector3 vec = (Vector3)value;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Zero components are left out, so (0, 2.5, 0) writes as {y: 2.5} and a zero vector
            // writes as an empty dictionary.
            if(vec.x != 0f)
                dic["x"] = vec.x;

            if (vec.y != 0f)
                dic["y"] = vec.y;

            if (vec.z != 0f)
                dic["z"] = vec.z;
            return dic;
        }

        //Deserialization from JSON
        public override object ReadJson(Type type, Dictionary<string, object> value)
        {
            return ReadVector(value);
        }

        public static Vector3 ReadVector(Dictionary<string, object> value)
        {
            Vector3 vec;
            vec = new Vector3();
            // A missing key leaves its component at 0, matching WriteJson's omissions. Values go
            // through ToString, so any numeric type the reader produced can be parsed, using the
            // current culture's number format.
            if (value.ContainsKey("x"))
                vec.x = float.Parse(value["x"].ToString());

            if (value.ContainsKey("y"))
                vec.y = float.Parse(value["y"].ToString());

            if (value.ContainsKey("z"))
                vec.z = float.Parse(value["z"].ToString());

            return vec;
        }
    }

    public class MovementDataConverter : JsonConverter
    {
        public MovementDataConverter()
            : base()
        {
        }

        public override bool CanConvert(Type t)
        {
            return t == typeof(MovementData);
        }

        //Serialization to JSON
        public override Dictionary<string, object> WriteJson(Type type, object value)
        {
            MovementData movementData = (MovementData)value;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The count key "c" is always written because ReadJson requires it, and non-zero
            // vectors are added as Vector3 values for the writer to serialize.
            dic.Add("c", movementData.count);
            if(movementData.position != Vector3.zero)
                dic.Add("p", movementData.position);

            if (movementData.velocity != Vector3.zero)
                dic.Add("v", movementData.velocity);

            if (movementData.angularVelocity != Vector3.zero)
                dic.Add("a", movementData.angularVelocity);

            // The value -1 is never written, so on reading, inHole keeps whatever MovementData's
            // constructor sets.
            if (movementData.inHole != -1)
                dic.Add("inHole", movementData.inHole);


            return dic;
        }

        //Deserialization from JSON
        public override object ReadJson(Type type, Dictionary<string, object> value)
        {
            Dictionary<string, object> temp;
            MovementData movementData = new MovementData();
            // A missing "c" key throws here, unlike the optional keys below.
            movementData.count = int.Parse(value["c"].ToString());
            if(value.ContainsKey("p"))
            {
                // Each nested value must be a JSON object, since ReadVector reads it as a
                // dictionary.
                temp = value["p"] as Dictionary<string, object>;
                movementData.position = JSONConverters.Vector3Converter.ReadVector(temp);
            }
            if (value.ContainsKey("v"))
            {
                temp = value["v"] as Dictionary<string, object>;
                movementData.velocity = JSONConverters.Vector3Converter.ReadVector(temp);
            }
            if (value.ContainsKey("a"))
            {
                temp = value["a"] as Dictionary<string, object>;
                movementData.angularVelocity = JSONConverters.Vector3Converter.ReadVector(temp);
            }
            if (value.ContainsKey("inHole"))
            {
                movementData.inHole = int.Parse(value["inHole"].ToString());
            }
            return movementData;
        }
    }

    public static JsonReaderSettings jsonReaderSettings;
    public static JsonWriterSettings jsonWriterSettings;

    /// <summary>
    /// Both settings get the same two converters, so written JSON reads back into the same types,
    /// and PrettyPrint off keeps the output on one line.
    /// </summary>
    static JSONConverters()
    {
        // Read/Write Settings
        jsonReaderSettings = new JsonReaderSettings();
        jsonWriterSettings = new JsonWriterSettings();

        // Read Settings
        jsonReaderSettings.AddTypeConverter(new Vector3Converter());
        jsonReaderSettings.AddTypeConverter(new MovementDataConverter());
        // Write Settings
        jsonWriterSettings.PrettyPrint = false;
        jsonWriterSettings.AddTypeConverter(new Vector3Converter());
        jsonWriterSettings.AddTypeConverter(new MovementDataConverter());
    }
}
