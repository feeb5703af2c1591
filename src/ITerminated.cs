/// <summary>
/// An action that can be stopped before it completes.
/// </summary>
public interface ITerminated
{
    void Terminate();
}
