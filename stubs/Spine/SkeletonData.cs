// Stand-in for the Spine runtime (spine-csharp): the skeleton data read from a skeleton file in
// Spine's JSON export format (animation names and lengths, their keyed events, skin and event
// names), the Skeleton with its skin and FlipX, and Spine's fired Event.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Spine
{
    public class SkeletonData
    {
        public List<Animation> Animations = new List<Animation>();
        public List<Skin> Skins = new List<Skin>();
        public List<EventData> Events = new List<EventData>();

        /// <summary>
        /// Reads "skins" (the old name-keyed object or the newer list of {"name"}), "events" and
        /// "animations". An animation lasts until the largest keyed "time" found anywhere inside it.
        /// </summary>
        public SkeletonData(string json)
        {
            JObject root = JObject.Parse(json);
            if (root["skins"] is JArray skinList)
                Skins.AddRange(skinList.Select(s => new Skin((string)s["name"])));
            else if (root["skins"] is JObject skinMap)
                Skins.AddRange(skinMap.Properties().Select(p => new Skin(p.Name)));
            if (root["events"] is JObject events)
                Events.AddRange(events.Properties().Select(p => new EventData(p.Name)));
            if (root["animations"] is JObject animations)
            {
                foreach (JProperty p in animations.Properties())
                {
                    Animation animation = new Animation(p.Name, p.Value.SelectTokens("..time").Select(t => (float)t).DefaultIfEmpty(0).Max());
                    if (p.Value["events"] is JArray keys)
                    {
                        foreach (JToken key in keys)
                        {
                            EventData data = FindEvent((string)key["name"]) ?? throw new Exception("Event not found: " + key["name"]);
                            animation.events.Add(new Event((float?)key["time"] ?? 0, data));
                        }
                    }
                    Animations.Add(animation);
                }
            }
        }

        public Animation FindAnimation(string animationName) { return Animations.Find(a => a.Name == animationName); }
        public Skin FindSkin(string skinName) { return Skins.Find(s => s.Name == skinName); }
        public EventData FindEvent(string eventName) { return Events.Find(e => e.Name == eventName); }
    }

    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }
        internal List<Event> events = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }

    public class Skin
    {
        public string Name { get; private set; }
        public Skin(string name) { Name = name; }
    }

    public class EventData
    {
        public string Name { get; private set; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public float Time { get; private set; }
        public EventData Data { get; private set; }

        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; private set; }
        /// <summary>Null while the default skin shows.</summary>
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }

        public Skeleton(SkeletonData data) { Data = data; }

        public void SetSkin(string skinName)
        {
            Skin = Data.FindSkin(skinName) ?? throw new ArgumentException("Skin not found: " + skinName, "skinName");
        }
    }
}
