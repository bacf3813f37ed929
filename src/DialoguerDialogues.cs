/// <summary>
/// Names the game's dialogue sequences as enum constants; none has an explicit value, so each takes
/// its declaration position from 0 (Intro_Dialogue_DigSite is 0, Tutorial_Dialogue_Office 1), and
/// inserting or reordering members renumbers every later one.
/// </summary>
public enum DialoguerDialogues
{
	Intro_Dialogue_DigSite,
	Tutorial_Dialogue_Office,
	Excursion_Dialogue,
	Intro_Dialogue_PostDig_Flora,
	Intro_Dialogue_PostDig_Fauna,
	Intro_Dialogue_PostDig_Mineral,
	Office_Dialogue_LocationSelect,
	Office_Dialogue_TeamSelect,
	Intro_Dialogue_DigSite_Conclusion,
	Intro_Dialogue_Office,
	Post_EarlyLate_Permian_Dialogue,
	Post_LateLate_Permian_Dialogue,
	Post_Early_Triassic_Dialogue,
	Conclusion_Dialogue_Office,
	Intro_Dialogue_PostRecovery_Flora,
	Intro_Dialogue_PostRecovery_Fauna,
	Intro_Dialogue_PostRecovery_Mineral,
	Intro_Dialogue_Start_Flora,
	Intro_Dialogue_Start_Fauna,
	Intro_Dialogue_Start_Mineral
}
