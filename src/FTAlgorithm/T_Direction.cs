/*
 * Enumerates two processing directions: left to right (0) and right to left (1).
 */
namespace FTAlgorithm
{
    public enum T_Direction
    {
        LeftToRight = 0,
        RightToLeft = 1
    }
}
