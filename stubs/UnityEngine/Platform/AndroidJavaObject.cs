// UnityEngine スタンドイン: AndroidJavaObject / AndroidJavaClass。src が呼ぶ Android の呼び出しだけを答える:
// UnityPlayer.currentActivity、Activity の getFilesDir/getCacheDir/getExternalFilesDir/getExternalCacheDir (データフォルダの下)、
// File.getCanonicalPath、ページを開く Intent (ACTION_VIEW を startActivity すると OpenURL と同じく出力)。
// 知らない呼び出しは型の既定値 (null, 0) を返す
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		const string UnityPlayer = "com.unity3d.player.UnityPlayer";
		const string Activity = "android.app.Activity";
		const string JavaFile = "java.io.File";
		const string Intent = "android.content.Intent";
		const string Uri = "android.net.Uri";
		const string PackageManager = "android.content.pm.PackageManager";
		const string ActionView = "android.intent.action.VIEW";

		internal readonly string m_ClassName;
		// File のパス、Uri の文字列
		internal string m_Value;
		// Intent の action と data
		internal string m_Action;
		internal AndroidJavaObject m_Data;

		// new Intent()、new Intent(action)、new Intent(action, uri)
		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			if (args == null) return;
			if (args.Length > 0) m_Action = args[0] as string;
			if (args.Length > 1) m_Data = args[1] as AndroidJavaObject;
		}

		static AndroidJavaObject Make(string className, string value)
		{
			var o = new AndroidJavaObject(className);
			o.m_Value = value;
			return o;
		}

		/// <summary>
		/// Disposing does nothing here, since no Java object exists; Unity's Dispose releases the
		/// Java-side reference.
		/// </summary>
		public void Dispose()
		{
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args ?? new object[0]);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Result<ReturnType>(Invoke(methodName, args ?? new object[0]));
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Result<ReturnType>(InvokeStatic(methodName, args ?? new object[0]));
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (m_ClassName == UnityPlayer && fieldName == "currentActivity") return Result<FieldType>(new AndroidJavaObject(Activity));
			return default(FieldType);
		}

		static T Result<T>(object value)
		{
			return value is T t ? t : default(T);
		}

		object Invoke(string methodName, object[] args)
		{
			switch (m_ClassName + "." + methodName) {
			case Activity + ".getFilesDir":
				return Folder("files");
			case Activity + ".getCacheDir":
				return Folder("cache");
			case Activity + ".getExternalFilesDir":
				// 引数は種類 (Environment.DIRECTORY_*)。null ならそのフォルダ自身
				string type = args.Length > 0 ? args[0] as string : null;
				return Folder(string.IsNullOrEmpty(type) ? "external/files" : "external/files/" + type);
			case Activity + ".getExternalCacheDir":
				return Folder("external/cache");
			case Activity + ".getPackageManager":
				return new AndroidJavaObject(PackageManager);
			case Activity + ".startActivity":
				var intent = args.Length > 0 ? args[0] as AndroidJavaObject : null;
				if (intent != null && intent.m_Action == ActionView && intent.m_Data != null && intent.m_Data.m_Value != null)
					Application.OpenURL(intent.m_Data.m_Value);
				return null;
			case JavaFile + ".getCanonicalPath":
			case JavaFile + ".getAbsolutePath":
			case JavaFile + ".getPath":
			case JavaFile + ".toString":
				Directory.CreateDirectory(m_Value);
				return m_Value;
			case Intent + ".setAction":
				m_Action = args.Length > 0 ? args[0] as string : null;
				return this;
			case Intent + ".setData":
				m_Data = args.Length > 0 ? args[0] as AndroidJavaObject : null;
				return this;
			case Uri + ".toString":
				return m_Value;
			}
			// PackageManager.getLaunchIntentForPackage など: その他のアプリは入っていない (null)
			return null;
		}

		object InvokeStatic(string methodName, object[] args)
		{
			if (m_ClassName == Uri && methodName == "parse") return Make(Uri, args.Length > 0 ? args[0] as string : null);
			return null;
		}

		// データフォルダの下のフォルダを指す java.io.File
		static AndroidJavaObject Folder(string relative)
		{
			return Make(JavaFile, Path.Combine(EngineHost.DataPath, relative));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
