/// <summary>
/// 当前房间
/// </summary>
public static class Room
{
    public static RoomInfo currRoomInfo = new RoomInfo();

    public static void Clear()
    {
        // Replaces the object rather than resetting it, so references held elsewhere keep the old
        // room.
        currRoomInfo = new RoomInfo();
    }
}
