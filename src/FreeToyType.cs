public enum FreeToyType
{
    Feather,
    YellowChick,
}
