// Stands in for UnityEngine assets and services: textures, materials, TextAsset, Resources, WWW, yield instructions, Camera, AudioSource, Collider, AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads the size from a PNG's IHDR chunk; anything else is rejected.
        public bool LoadImage(byte[] data)
        {
            // Only PNG data gets through, and only the width and height are read from its header,
            // with no pixels decoded; Unity's LoadImage also accepts JPG and fills the texture's
            // pixels.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G'
                || Encoding.ASCII.GetString(data, 12, 4) != "IHDR") return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always reports done at once in this stub; in Unity an operation runs over later frames,
        /// and isDone stays false until it finishes.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object o = EngineHost.LoadPrefab(path);
            if (o != null) return o;
            foreach (string ext in new[] { "", ".txt", ".xml", ".bytes" })
            {
                string file = Path.Combine(EngineHost.ResourcesFolder, path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileNameWithoutExtension(path), bytes = File.ReadAllBytes(file) };
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    // Loads file:// and http(s) URLs on a worker; done no earlier than the next frame.
    public class WWW
    {
        static readonly HttpClient sHttp = new HttpClient();
        readonly Task<byte[]> mTask;
        readonly float mStart;

        public WWW(string url)
        {
            mStart = Time.time;
            if (url.StartsWith("file://")) mTask = Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath));
            else mTask = Task.Run(() => sHttp.GetByteArrayAsync(url));
        }

        public bool isDone { get { return mTask.IsCompleted && Time.time > mStart; } }
        public string error
        {
            get
            {
                if (!isDone || !mTask.IsFaulted) return null;
                Exception e = mTask.Exception.InnerException;
                return e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + e.Message : e.Message;
            }
        }
        public byte[] bytes { get { return isDone && !mTask.IsFaulted ? mTask.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5f;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play and Stop only set the flag, so isPlaying stays true until Stop is called; in Unity
        /// it turns false once a non-looping clip has played through.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    // Calls the public static method of the C# type the host registered for a Java class name.
    public class AndroidJavaClass : IDisposable
    {
        internal static readonly Dictionary<string, Type> sClasses = new Dictionary<string, Type>();
        readonly Type mType;

        public static void Register(string javaClassName, Type csharpStandIn) { sClasses[javaClassName] = csharpStandIn; }

        public AndroidJavaClass(string className)
        {
            if (!sClasses.TryGetValue(className, out mType))
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        /// <summary>
        /// Takes the first public static method with a matching name and argument count, without
        /// checking argument types; Unity goes through JNI to the Java class and matches the full
        /// signature.
        /// </summary>
        object Call(string method, object[] args)
        {
            args = args ?? new object[0];
            foreach (MethodInfo m in mType.GetMethods(BindingFlags.Public | BindingFlags.Static))
                if (m.Name == method && m.GetParameters().Length == args.Length)
                {
                    try { return m.Invoke(null, args); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            throw new Exception("java.lang.NoSuchMethodError: no static method " + method);
        }

        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            object r = Call(methodName, args);
            return r == null ? default(T) : r is T t ? t : (T)Convert.ChangeType(r, typeof(T));
        }
        /// <summary>
        /// Releases nothing here, while Unity's Dispose frees the Java class reference.
        /// </summary>
        public void Dispose() { }
    }
}
