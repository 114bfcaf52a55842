internal interface IEntityConverter
{
    UserGroupInfo ConvertFirst(UserGroupDto source);
    FilterSet ConvertSecond(ProjectRequest3 source);
    ProjectFileInfo ConvertThird(ProjectFile source);
    FileOptionSetting ConvertFourth(FileOptionDto source);
    FileListResponse ConvertFifth(ProjectRequest source);
    FileHashRecord ConvertSixth(FileLink source);
    ModelSet ConvertSeventh(FileReference source);
}
