// Stand-in for the Java runtime types the app sees through the .NET Android bindings (Java.Lang, Java.Lang.Reflect,
// Java.Util, Java.Nio, Java.IO, Java.Interop): plain .NET objects, no JVM behind them.
using System;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every bound Java object: a handle that is only a number here.</summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            // The transfer argument is ignored and the handle is only stored, unlike the real
            // binding, which uses the ownership to decide how to take over or release the JNI
            // reference.
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
        }

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => GetType();

        public Class Class => Class.FromType(GetType());

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty here, unlike the real binding, where disposing releases the object's JNI reference
        /// to its Java peer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface ICharSequence
    {
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        public override string ToString() => _value;
    }

    /// <summary>A .NET value seen as a Java object (what a bundle or an adapter hands out).</summary>
    internal sealed class BoxedValue : Object
    {
        public BoxedValue(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public override string ToString() => Value?.ToString();

        public static Object Box(object value)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return o;
            if (value is string s)
                return new String(s);
            return new BoxedValue(value);
        }

        public static object Unbox(Object value) => value is BoxedValue b ? b.Value : value is String s ? s.ToString() : value;
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class ClassCastException : RuntimeException
    {
        public ClassCastException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message)
        {
        }
    }

    public class IllegalAccessException : ReflectiveOperationException
    {
        public IllegalAccessException(string message) : base(message)
        {
        }
    }

    public class NoSuchFieldException : ReflectiveOperationException
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }

    public sealed class Boolean : Object
    {
        public static readonly Boolean True = new Boolean(true);
        public static readonly Boolean False = new Boolean(false);

        public Boolean(bool value)
        {
            Value = value;
        }

        internal bool Value { get; }

        public bool BooleanValue() => Value;

        public override string ToString() => Value ? "true" : "false";
    }

    public sealed class Integer : Object
    {
        private readonly int _value;

        public Integer(int value)
        {
            _value = value;
        }

        /// <summary>
        /// Every call makes a new Integer, unlike Java, whose Integer.valueOf hands back cached
        /// instances for values from -128 to 127.
        /// </summary>
        public static Integer ValueOf(int value) => new Integer(value);

        public int IntValue() => _value;

        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>A class object; its Name is the Java name the type registers, or its .NET full name.</summary>
    public sealed class Class : Object
    {
        private readonly Type _type;

        private Class(Type type)
        {
            _type = type;
        }

        public static Class FromType(Type type) => new Class(type);

        internal Type Type => _type;

        public string Name
        {
            get
            {
                var register = _type.GetCustomAttribute<RegisterAttribute>(false);
                // A type without a Register attribute gets its .NET full name here, unlike the
                // real runtime, where such a type has a generated Java class name.
                return register != null ? register.Name.Replace('/', '.') : _type.FullName;
            }
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            // Looks up fields of the .NET type by reflection, unlike the real getDeclaredField,
            // which searches the fields of the Java class.
            var field = _type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field == null)
                throw new NoSuchFieldException(name);
            return new Reflect.Field(field);
        }

        public override string ToString() => "class " + Name;
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        private readonly FieldInfo _field;

        internal Field(FieldInfo field)
        {
            _field = field;
        }

        public bool Accessible { get; set; }

        public Java.Lang.Object Get(Java.Lang.Object obj)
        {
            if (!_field.IsPublic && !Accessible)
                throw new IllegalAccessException(_field.Name);
            return Java.Lang.BoxedValue.Box(_field.GetValue(obj));
        }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid _value;

        private UUID(Guid value)
        {
            _value = value;
        }

        public static UUID RandomUUID() => new UUID(Guid.NewGuid());

        public override string ToString() => _value.ToString("D");
    }
}

namespace Java.Nio
{
    /// <summary>A buffer of bytes handed to the video player's data callback.</summary>
    public class ByteBuffer : Java.Lang.Object
    {
        public ByteBuffer(byte[] bytes)
        {
            Bytes = bytes ?? Array.Empty<byte>();
        }

        public byte[] Bytes { get; }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Java.Security
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Java.Interop
{
    /// <summary>The binding generator's member table; here it only keeps the names.</summary>
    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
        }

        public string JniPeerTypeName { get; }

        public Type ManagedPeerType { get; }
    }
}
