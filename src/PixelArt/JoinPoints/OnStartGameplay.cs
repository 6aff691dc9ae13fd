/*
 * Defines the start-of-gameplay join point, which takes no arguments. It includes the listener
 * interface, a definition that calls the listener, and an extension method that raises the join
 * point through AOP.
 */
using Hive.AopParadigm;
using PixelArt.JoinPoints;
using SmartLocalization;

namespace PixelArt.JoinPoints
{ 
    public interface OnStartGameplayJP
    {
        void StartGameplay();
    }

    public class OnStartGameplayJPD : JoinPointDefinition<OnStartGameplayJP>
    {
        protected override void invokeListener(OnStartGameplayJP listener, object[] args)
        {
            listener.StartGameplay();
        }
    }

    public static class OnStartGameplayJPA
    {
        public static void StartGameplay(this AOP.JoinPointsAdvicesScope aopAdvice)
        {
            AOP.ProcessAdvice<OnStartGameplayJP>();
        }
    }
}
