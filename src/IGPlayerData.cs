// Player data constants; InterGhost.mGender holds a SEX value.
public class IGPlayerData
{
    public enum SEX
    {
        MALE = 0,
        FEMALE = 1,
    }
}
