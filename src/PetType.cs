/// <summary>
/// Pet index (UserPetInfo and the pet table groups share it).
/// </summary>
public enum PetType
{
	PET_KEY = 4,	// the pet that finds keys
};
