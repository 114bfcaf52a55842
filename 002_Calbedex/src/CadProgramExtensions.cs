/*
 * Maps the shared CadProgram enum to and from two other program enums: sw.CadProgramEnum and the
 * service client's enum, aliased CadServiceProgram. Each method handles exactly four programs
 * (Revit, ArchiCad, Navisworks and Tekla). Any other value, including an undefined integer cast to
 * the enum, falls out of the switch and throws EnumValueException. Adding a program means updating
 * all four switches so that round trips stay consistent.
 */
using System;
using Calbedex.Plugins.Core.Client.Shared.Models;
using CadServiceProgram = App.Cad.Api.CadModelClient.CADServiceCommandsCADProgramEnum;

static class CadProgramExtensions {
    public static CadProgram ToCadProgram(this sw.CadProgramEnum a)
    {
        switch (a)
        {
            case sw.CadProgramEnum.Revit:
                return CadProgram.Revit;
            case sw.CadProgramEnum.ArchiCad:
                return CadProgram.ArchiCad;
            case sw.CadProgramEnum.Navisworks:
                return CadProgram.Navisworks;
            case sw.CadProgramEnum.Tekla:
                return CadProgram.Tekla;
        }

        throw new EnumValueException((Enum) a);
    }

    public static CadProgram ToCadProgram(this CadServiceProgram a)
    {
        switch (a)
        {
            case CadServiceProgram.Revit:
                return CadProgram.Revit;
            // The service enum spells this member ArchiCAD, while the other two enums use
            // ArchiCad.
            case CadServiceProgram.ArchiCAD:
                return CadProgram.ArchiCad;
            case CadServiceProgram.Navisworks:
                return CadProgram.Navisworks;
            case CadServiceProgram.Tekla:
                return CadProgram.Tekla;
        }

        throw new EnumValueException((Enum) a);
    }


    public static sw.CadProgramEnum ToCadProgramEnum(this CadProgram a)
    {
        switch (a)
        {
            case CadProgram.Revit:
                return sw.CadProgramEnum.Revit;
            case CadProgram.ArchiCad:
                return sw.CadProgramEnum.ArchiCad;
            case CadProgram.Navisworks:
                return sw.CadProgramEnum.Navisworks;
            case CadProgram.Tekla:
                return sw.CadProgramEnum.Tekla;
        }

        throw new EnumValueException((Enum) a);
    }

    public static CadServiceProgram ToServiceEnum(this CadProgram a)
    {
        switch (a)
        {
            case CadProgram.Revit:
                return CadServiceProgram.Revit;
            case CadProgram.ArchiCad:
                // This maps back to the differently cased ArchiCAD member.
                return CadServiceProgram.ArchiCAD;
            case CadProgram.Navisworks:
                return CadServiceProgram.Navisworks;
            case CadProgram.Tekla:
                return CadServiceProgram.Tekla;
        }

        throw new EnumValueException((Enum) a);
    }
}
