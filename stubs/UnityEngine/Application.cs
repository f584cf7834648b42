// Stand-in for the engine's player services: Application, SystemInfo, Screen, Input, Time and Debug, all set or read by the host.
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Platform, screen and device values are plain settable properties, and input is read from
    /// what the host put in EngineHost.
    /// </summary>
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum DeviceType { Handheld, Desktop }

    public enum KeyCode { A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; }
        public static string version { get; set; }
        public static string bundleIdentifier { get; set; }
        public static string persistentDataPath { get; set; }
        public static int targetFrameRate { get; set; }
        public static bool isPlaying { get; set; }

        /// <summary>
        /// A small fixed PNG built in code is written instead of a capture of the rendered screen.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) z.Write(new byte[] { 0, 0, 0, 0 });
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(path, png.ToArray());
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length], word = new byte[4];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            s.Write(word);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            s.Write(word);
        }
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType { get; set; }
        public static string operatingSystem { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return EngineHost.MousePosition; } }
        /// <summary>
        /// An axis the host never set gives 0 here, where Unity throws ArgumentException for an
        /// axis that is not set up; GetButtonDown likewise gives false for an unknown button.
        /// </summary>
        public static float GetAxis(string axisName) { return EngineHost.Axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButtonDown(string buttonName) { return EngineHost.buttonsDown.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return EngineHost.Keys.Contains(key); }
        /// <summary>
        /// Only button 0 can ever be pressed.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && EngineHost.MouseButton; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Log lines go to EngineHost.Logs, with errors and exceptions also in EngineHost.Errors, and
    /// reach the console only when PrintLogs is set.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Write(Text(message), false); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message), false); }
        public static void LogError(object message) { Write("Error: " + Text(message), true); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            // Only the exception's type, message and throwing method are logged, not Unity's full
            // stack trace.
            StackFrame frame = new StackTrace(exception).GetFrame(0);
            var method = frame?.GetMethod();
            string where = method != null ? " (at " + method.DeclaringType?.Name + "." + method.Name + ")" : "";
            Write("Exception: " + exception.GetType().Name + ": " + exception.Message + where, true);
        }

        /// <summary>
        /// Does nothing, whereas Unity pauses the editor.
        /// </summary>
        public static void Break() { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(string line, bool error)
        {
            EngineHost.Logs.Add(line);
            if (error) EngineHost.Errors.Add(line);
            if (EngineHost.PrintLogs) Console.WriteLine(line);
        }
    }
}
