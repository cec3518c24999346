/// <summary>
/// The phone game's 240x240 screen helpers. The screens only make one; what they draw goes
/// through tips_Doja5_draw.
/// </summary>
public class tips_CLDC1_240 {
}
