// Stand-in for the studio's Hive framework: the host that starts its modules, the app delegate and saved files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace Hive
{
    public static class HiveFoundation
    {
        public static HostBuilder CreateHost()
        {
            return new HostBuilder();
        }
    }

    public class HostBuilder
    {
        readonly List<Action> _modules = new List<Action>();

        internal HostBuilder Add(Action startModule)
        {
            _modules.Add(startModule);
            return this;
        }

        // Starts the modules in the order they were added.
        public void BuildAndRun()
        {
            foreach (var module in _modules)
                module();
        }
    }
}

namespace Hive.Application
{
    public abstract class AppDelegateBase : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("App: launch");
            OnLaunch();
        }

        void OnApplicationPause(bool paused)
        {
            Debug.Log(paused ? "App: pause" : "App: resume");
            if (!paused)
            {
                OnResume();
                return;
            }
            foreach (var file in Engine.SharedObjects.OfType<Hive.IO.StorageFiles.StorageFile>())
                file.Save();
            OnPause();
        }

        protected abstract void OnLaunch();
        protected abstract void OnPause();
        protected abstract void OnResume();
    }
}

namespace Hive.VersionControl
{
    // Not used beyond its namespace; a namespace needs a type to be seen.
    internal static class Module
    { }
}

namespace Hive.IO.StorageFiles
{
    public abstract class StorageFile
    {
        public abstract void Save();
    }

    // A file of saved data: its public fields and [SerializeField] fields as JSON, like the engine's JsonUtility.
    public abstract class StorageFile<T> : StorageFile where T : StorageFile<T>, new()
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } }
        };

        public static T Instance
        {
            get { return Engine.Shared(() => File.Exists(FilePath) ? JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath), Options) : new T()); }
        }

        static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        public override void Save()
        {
            Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize((T)this, Options));
            Debug.Log("Storage: " + typeof(T).Name + " saved");
        }

        static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            foreach (var property in info.Properties.Where(p => p.AttributeProvider is PropertyInfo).ToArray())
                info.Properties.Remove(property);
            foreach (var field in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!field.IsDefined(typeof(SerializeField), false))
                    continue;
                var property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                info.Properties.Add(property);
            }
        }
    }
}

namespace Hive.Fabric
{
    public static class FabricHostExtensions
    {
        // Stand-in for the crash-report service: it only logs that it started.
        public static HostBuilder AddFabric(this HostBuilder builder)
        {
            return builder.Add(() => Debug.Log("Fabric: crash reports started"));
        }
    }
}
