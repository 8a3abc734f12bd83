/// <summary>
/// Four states, None at 0, then Login, Loading and World.
/// </summary>
public enum StateType
{
    None,
    Login,
    Loading,
    World,
}
