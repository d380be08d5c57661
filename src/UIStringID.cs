/*
 * Numbers every UI string that UIStringTable.Get looks up, and the three UI languages. The IDs run
 * from 0 to 68 with no gaps, and blank lines split them into groups. Some names differ only by
 * case, such as cancel and Cancel or unknow and Unknow; these are separate IDs.
 */
using System.Collections;
using System.Collections.Generic;
using Sce.Pss.Core;
using ComicGo;

namespace ComicGo
{
	/// <summary>
	/// Every value is explicit, so moving lines does not renumber them; the next free value is 69.
	/// </summary>
	public enum UIStringID
	{
		File_Transfer = 0,
		Book_Management = 1,
		Quit_Book_Management = 2,
		Help = 3,
		About = 4,
		Delete = 5,
		Size = 6,
		Upload_Date = 7,
		Last_Read_Date = 8,
		Unknow = 9,
		
		Go_To_Page = 10,
		Setting = 11,
		Go = 12,
		Page_Align = 13,
		Page_Auto_Scale = 14,
		Gravity_Sensor = 15,
		Brightness_Adju = 16,
		Right = 17,
		Left = 18,
		Not_Scale = 19,
		Width_Scale = 20,
		Height_Scale = 21,
		Width_Scale_Force = 22,
		Height_Scale_Force = 23,
		Setting_Tips = 24,
		
		Get_File_List = 25,
		Server_Address = 26,
		Download = 27,
		cancel = 28,
		Retry = 29,
		Enter_server_address = 30,
		Normal = 31,
		Queue = 32,
		Downloading = 33,
		Success = 34,
		Failure = 35,
		Cancel = 36,
		unknow = 37,
		Please_input_correct_adress = 38,
		File_List_Failer = 39,
		Can_not_get_file_list_form_server = 40,
		File_list_not_find = 41,
		Connect_Failure = 42,
		Cant_connect_server = 43,
		Server_not_response = 44,
		Attention = 45,
		TimeOut = 46,
		Downloading_refresh_list = 47,
		Downloading_close_window = 48,

		BookList_Busy = 49,
		BookList_Busy_Timeout = 50,
		
		File_Open_Failed = 51,
		Page_Open_Failed = 52,
		Can_not_open_file = 53,
		Can_not_open_page = 54,
		Can_not_load_compress_file = 55,
		Get_Compress_File_List_TimeOut = 56,
		
		Can_not_found_Image_files = 57,
		Image_File_Too_Large = 58,
		System_limit_Image = 59,
		ErrorDetail = 60,
		
		File_Download_Failed = 61,
		Download_Failed = 62,
		Download_TimeOut = 63,
		File_Download_Success = 64,
		File_Download_Success_Desc = 65,
		about = 66,
		No_Books = 67,
		RESID1 = 68,
	}
	
	public enum UILanguage
	{
		English = 0,
		Simplified_chinese = 1,
		Traditional_Chinese = 2,
	}
}
