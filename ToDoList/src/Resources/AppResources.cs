namespace ToDoList.Resources
{
    /// <summary>
    /// The app's resources; MainPage names this namespace and uses none yet.
    /// </summary>
    public class AppResources
    {
    }
}
