// Stand-in for the Unity engine (not Unity): value types, maths, randomness, logging, time,
// sprites and attributes that this game's scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public override string ToString()
        {
            // Trailing zeros are dropped here, so a point prints as (8, -1, 0), unlike Unity,
            // which prints every coordinate with a fixed number of decimals.
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f); }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // The upper bound is left out.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive < maxExclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int RandomRange(int min, int max)
        {
            return Range(min, max);
        }

        // Any hue, saturation and value, as an opaque colour.
        public static Color ColorHSV()
        {
            float hue = Range(0f, 1f) * 6f, saturation = Range(0f, 1f), value = Range(0f, 1f);
            Func<float, float> channel = n =>
            {
                float k = (n + hue) % 6f;
                return value - value * saturation * Math.Max(0f, Math.Min(Math.Min(k, 4f - k), 1f));
            };
            return new Color(channel(5f), channel(3f), channel(1f));
        }
    }

    // Debug messages go to standard error, one line each.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        /// <summary>
        /// The context is ignored and the text gets an "Error: " prefix, unlike Unity, which prints
        /// the message as given and links it to the context object.
        /// </summary>
        public static void LogError(object message, Object context = null)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.Error.WriteLine(format, args);
        }
    }

    public static class Application
    {
        public static string loadedLevelName;
    }

    // Game time, advanced by the frame loop.
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    // A blank placeholder that has only its name.
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, unlike Unity, which keeps it in the attribute's tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}
