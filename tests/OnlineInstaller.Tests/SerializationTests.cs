/*
 * Control data must survive an XML round trip, and the serializer must run the ISerialization
 * hooks on a value and on each item of a list. HookRecorder logs each hook call by name into
 * Calls. Because Calls is left out of the XML, a deserialized copy starts with an empty log, so
 * its log shows only what ran during reading.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using App.Registry;
using GalvoNex.OnlineInstaller;
using Xunit;

namespace OnlineInstaller.Tests
{
    public class HookRecorder : ISerialization
    {
        [XmlIgnore]
        public List<string> Calls = new List<string>();

        public int Number { get; set; }

        public void OnSerializing() { Calls.Add("serializing"); }
        public void OnSerialized() { Calls.Add("serialized"); }
        public void OnDeserialized() { Calls.Add("deserialized"); }
    }

    public class SerializationTests
    {
        [Fact]
        public void ControlDataRoundTripsThroughXml()
        {
            var data = new ControlData
            {
                RequiredVersion = 2,
                SetupUrl = "setup.msi",
                ControlOps = new List<ControlOp>
                {
                    new ControlOp { Action = ControlAction.CopyFile, Path = "from.txt", Value = "to.txt" },
                    new ControlOp { Action = ControlAction.Sleep, IntValue = 100 },
                },
            };

            // The text from Serialize must be what Deserialize accepts, and every field set above
            // must come back.
            var copy = XmlSerializerHelper.Deserialize<ControlData>(XmlSerializerHelper.Serialize(data));

            Assert.Equal(2, copy.RequiredVersion);
            Assert.Equal("setup.msi", copy.SetupUrl);
            Assert.Equal(2, copy.ControlOps.Count);
            Assert.Equal(ControlAction.CopyFile, copy.ControlOps[0].Action);
            Assert.Equal(ControlAction.Sleep, copy.ControlOps[1].Action);
            Assert.Equal("from.txt", copy.ControlOps[0].Path);
            Assert.Equal("to.txt", copy.ControlOps[0].Value);
            // The Sleep op keeps its IntValue; fields left unset are not checked.
            Assert.Equal(100, copy.ControlOps[1].IntValue);
        }

        [Fact]
        public void HooksRunOnTheValueAndOnEachItemOfACollection()
        {
            var item = new HookRecorder { Number = 4 };
            var serializer = new XmlDataSerializer(typeof(HookRecorder));
            var writer = new StringWriter();
            // Writing runs OnSerializing and then OnSerialized, in that order.
            serializer.Serialize(writer, item);
            Assert.Equal(new[] { "serializing", "serialized" }, item.Calls);

            var back = (HookRecorder)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(4, back.Number);
            // The copy gets only OnDeserialized.
            Assert.Equal(new[] { "deserialized" }, back.Calls);

            var items = new List<HookRecorder> { new HookRecorder(), new HookRecorder() };
            var listSerializer = new XmlDataSerializer(typeof(List<HookRecorder>));
            var listWriter = new StringWriter();
            listSerializer.Serialize(listWriter, items);
            // For a list the hooks run on each item, not just once for the list.
            Assert.All(items, x => Assert.Equal(new[] { "serializing", "serialized" }, x.Calls));

            var backs = (List<HookRecorder>)listSerializer.Deserialize(new StringReader(listWriter.ToString()));
            Assert.Equal(2, backs.Count);
            // Each read item gets its own OnDeserialized call.
            Assert.All(backs, x => Assert.Equal(new[] { "deserialized" }, x.Calls));
        }
    }
}
