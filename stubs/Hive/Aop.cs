// Stand-in for Hive's AOP registry: aspects and join point definitions registered by the host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Hive.AopParadigm
{
    public interface IAopAspect
    {
        string Id { get; }
        void OnRegister();
    }

    public interface IAopJoinPointDefinition
    { }

    public abstract class JoinPointDefinition<T> : IAopJoinPointDefinition
    {
        internal void Invoke(T listener, object[] args)
        {
            invokeListener(listener, args);
        }

        protected abstract void invokeListener(T listener, object[] args);
    }

    public static class AOP
    {
        public class JoinPointsAdvicesScope
        { }

        internal static List<IAopAspect> Aspects { get { return Engine.Shared(() => new List<IAopAspect>()); } }
        internal static List<IAopJoinPointDefinition> Definitions { get { return Engine.Shared(() => new List<IAopJoinPointDefinition>()); } }

        // Hands every registered aspect that listens to T to the registered definition of T.
        public static void ProcessAdvice<T>(params object[] args)
        {
            var definition = Definitions.OfType<JoinPointDefinition<T>>().FirstOrDefault();
            if (definition == null)
                return;
            foreach (var aspect in Aspects.OfType<T>().ToArray())
                definition.Invoke(aspect, args);
        }
    }

    public static class AopHostExtensions
    {
        public static HostBuilder AddAopAspects(this HostBuilder builder, IAopAspect[] aspects)
        {
            return builder.Add(() =>
            {
                foreach (var aspect in aspects)
                {
                    AOP.Aspects.Add(aspect);
                    aspect.OnRegister();
                    Debug.Log("AOP: aspect " + aspect.Id + " registered");
                }
            });
        }

        public static HostBuilder AddAopJoinPoints(this HostBuilder builder, IAopJoinPointDefinition[] definitions)
        {
            return builder.Add(() =>
            {
                foreach (var definition in definitions)
                {
                    AOP.Definitions.Add(definition);
                    Debug.Log("AOP: join point " + definition.GetType().Name + " registered");
                }
            });
        }
    }
}
