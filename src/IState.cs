/// <summary>
/// A state of an enemy's state machine; UpdateState returns the state for the next frame.
/// </summary>
public interface IState
{
    void OnStateEnter();

    void OnStateExit();

    IState UpdateState();
}
