/// <summary>
/// Sender ids of the movie messages (HandheldMoviePlay.m_iNortifyID): BISC waits for the movie
/// whose id is BISC001.
/// </summary>
public enum MESSAGEFLOWCODERDEFINE
{
	BISC001 = 1,
};
