/// <summary>
/// Two hose enums: four smoothing options and three shape types, Round, Rectangle and DSection.
/// </summary>
public enum MegaHoseSmooth { SMOOTHALL, SMOOTHNONE, SMOOTHSIDES, SMOOTHSEGS }
public enum MegaHoseType { Round, Rectangle, DSection }
