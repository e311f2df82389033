/*
 * Keeps one shared path setting in a single instance, created by Instance on first access.
 */
namespace Evrolor.Common
{
  public class RemoteSettingsPath
  {
    private static RemoteSettingsPath instance;

    public string path { get; set; } = null;

    private RemoteSettingsPath()
    {
    }

    public static RemoteSettingsPath Instance => instance ?? (instance = new RemoteSettingsPath());
  }
}
