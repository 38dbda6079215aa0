// Stand-in for the Java binding types (Java.Lang, Java.IO) and Android.Runtime that the app's files use.
using System;

namespace Java.Lang
{
	public class Object
	{
		internal object Value;

		public Object () { }

		public static implicit operator Object (int value) { return new Object { Value = value }; }

		public static implicit operator Object (string value) { return new Object { Value = value }; }

		public override string ToString () { return Value == null ? base.ToString () : Value.ToString (); }
	}

	public interface ICharSequence { }
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File (string path) { AbsolutePath = path; }

		public string AbsolutePath { get; private set; }
	}
}

// Imported by Pages.cs without use: a using needs one public type in each namespace.
namespace Java.Util { public class UUID { } }
namespace Java.Nio { public class ByteBuffer { } }
namespace Org.Apache.Http.Entity { public class StringEntity { } }
namespace Android.Animation { public class ObjectAnimator { } }
namespace Android.Views.InputMethods { public class InputMethodManager { } }

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }

	/// <summary>Marks the app's generated Resource class; the device resolves resource names through it.</summary>
	[AttributeUsage (AttributeTargets.Assembly)]
	public class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute (string fullName) { FullName = fullName; }

		public string FullName { get; private set; }

		public bool IsApplication { get; set; }
	}
}

namespace Android
{
	public class Resource
	{
		public class Layout
		{
			public const int SimpleSpinnerDropDownItem = 17367049;
		}
	}
}
