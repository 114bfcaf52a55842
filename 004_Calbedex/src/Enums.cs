/*
 * Numbered project stages, where None, valued zero, is the default.
 */
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

public enum ProjectStage
{
	None = 0,
	Prod = 1,
	Dev = 2,
	Local = 3,
	LocalDev = 4,
	LocalProd = 5,
	DevSds = 6,
	Stage = 7,
	Regression = 8,
	Hotfix = 9
}
