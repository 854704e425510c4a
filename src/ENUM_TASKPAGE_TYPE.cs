public enum ENUM_TASKPAGE_TYPE
{
    NORMAL,
    EXTEND,
}
