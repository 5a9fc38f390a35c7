// Stand-in of the axis enum the game's modified NGUI uses in UIDraggableCamera.IsOutOfBounds (the game's
// gauges use it too); NGUI's own file is not in the game, so it is declared with the replacement.
public enum ConstraintAxis
{
    X,
    Y,
    Z,
    Vertical,
}
