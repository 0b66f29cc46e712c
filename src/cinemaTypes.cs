/*
 * Lists four kinds of cinema step, numbered from cameraMove at 0 to fade at 3.
 */
using System;

[Serializable]
public enum cinemaTypes {
	cameraMove,
	unitMove,
	dialogue,
	fade
}
