// When a sound volume control updates: every physics step, or only when told to.
public enum UpdateType
{
    FixedUpdate,
    manual
}
