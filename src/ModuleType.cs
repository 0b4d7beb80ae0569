/// <summary>
/// Module kinds; RoomController uses each value as an index into MiniGames.
/// </summary>
public enum ModuleType { Hammer = 0, Spanner = 1, ScrewDriver = 2 };
