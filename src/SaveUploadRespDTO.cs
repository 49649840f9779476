/*
 * Carries the single long date value returned for a save upload.
 */
using System;

[Serializable]
public class SaveUploadRespDTO {
	public long date;
}
