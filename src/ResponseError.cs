/*
 * Wraps one error message string, the type of BaseResponse's error field.
 */
using UnityEngine;

public class ResponseError
{
	public string error;
}
