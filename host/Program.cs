/*
 * Reads the host settings from the arguments, boots with the licence, opens either the quiz scene
 * or the content manager scene, then hands console input to PlayerInput.
 */
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = HostSettings.Read(args);
            HostApp.Boot(settings, withLicence: true);
            HostApp.StartScene(settings.Quiz ? QuizScene.Name : Scenes.CONTENT_MANAGER);
            new PlayerInput(Console.Out).Run(Console.In);
            return 0;
        }
    }
}
