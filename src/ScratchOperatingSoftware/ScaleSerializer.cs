using System;
using System.IO;
using Newtonsoft.Json;

namespace ScratchOperatingSoftware
{
    /// <summary>
    /// Saves a channel's scale to its scale file as JSON and loads it back.
    /// </summary>
    public class ScaleSerializer
    {
        public void SerializeObject(String FileName, SensorScale Scale)
        {
            File.WriteAllText(FileName, JsonConvert.SerializeObject(Scale, Formatting.Indented));
        }

        public SensorScale DeSerializeObject(String FileName)
        {
            return JsonConvert.DeserializeObject<SensorScale>(File.ReadAllText(FileName));
        }
    }
}
