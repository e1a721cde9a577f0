namespace Microsoft.Office.Interop.MSProject {
    
    
    /// <summary>
    ///Указывает тип атрибута поля настраиваемого поля.
    ///</summary>
    [global::System.Runtime.InteropServices.GuidAttribute("91F4FE36-0A56-11D3-8C21-00C04F72F323")]
    [global::System.Runtime.InteropServices.TypeIdentifierAttribute("a7107640-94df-1068-855e-00dd01075445", "Microsoft.Office.Interop.MSProject.PjCustomFieldAttribute")]
    public enum PjCustomFieldAttribute {
        
        /// <summary>
        ///Настраиваемое поле не содержит атрибут.
        ///</summary>
        pjFieldAttributeNone = 0,
        
        /// <summary>
        ///Настраиваемое поле содержит формулу.
        ///</summary>
        pjFieldAttributeFormula = 1,
        
        /// <summary>
        ///Настраиваемое поле использует список значений.
        ///</summary>
        pjFieldAttributeValueList = 2,
    }
    
    /// <summary>
    ///Указывает день, к которому применяется исключение.
    ///</summary>
    [global::System.Runtime.InteropServices.GuidAttribute("B7CF1F5C-84F3-45D1-BA84-7CC5082CC4AC")]
    [global::System.Runtime.InteropServices.TypeIdentifierAttribute("a7107640-94df-1068-855e-00dd01075445", "Microsoft.Office.Interop.MSProject.PjExceptionItem")]
    public enum PjExceptionItem {
        
        /// <summary>
        ///Воскресенье.
        ///</summary>
        pjItemSunday = 3,
        
        /// <summary>
        ///Понедельник.
        ///</summary>
        pjItemMonday = 4,
        
        /// <summary>
        ///Вторник.
        ///</summary>
        pjItemTuesday = 5,
        
        /// <summary>
        ///Среда.
        ///</summary>
        pjItemWednesday = 6,
        
        /// <summary>
        ///Четверг.
        ///</summary>
        pjItemThursday = 7,
        
        /// <summary>
        ///Пятница.
        ///</summary>
        pjItemFriday = 8,
        
        /// <summary>
        ///Суббота.
        ///</summary>
        pjItemSaturday = 9,
    }
    
    /// <summary>
    ///Указывает, какой порядковый номер присваивается данному периоду исключения в группе позиционных исключений.
    ///</summary>
    [global::System.Runtime.InteropServices.GuidAttribute("D7C468F1-1AC4-4549-9710-9519D265B478")]
    [global::System.Runtime.InteropServices.TypeIdentifierAttribute("a7107640-94df-1068-855e-00dd01075445", "Microsoft.Office.Interop.MSProject.PjExceptionPosition")]
    public enum PjExceptionPosition {
        
        /// <summary>
        ///Перовое событие, применяемое к заданным дням месяца.
        ///</summary>
        pjFirst = 0,
        
        /// <summary>
        ///Второе событие, применяемое к заданным дням месяца.
        ///</summary>
        pjSecond = 1,
        
        /// <summary>
        ///Третье событие, применяемое к заданным дням месяца.
        ///</summary>
        pjThird = 2,
        
        /// <summary>
        ///Четвертое событие, применяемое к заданным дням месяца.
        ///</summary>
        pjFourth = 3,
        
        /// <summary>
        ///Последний из всех событий, применяемых к заданным дням месяца.
        ///</summary>
        pjLast = 4,
    }
    
    /// <summary>
    ///Указывает тип исключения.
    ///</summary>
    [global::System.Runtime.InteropServices.GuidAttribute("376D979B-21CB-4699-9D08-E07F87B1085A")]
    [global::System.Runtime.InteropServices.TypeIdentifierAttribute("a7107640-94df-1068-855e-00dd01075445", "Microsoft.Office.Interop.MSProject.PjExceptionType")]
    public enum PjExceptionType {
        
        /// <summary>
        ///День месяца, связанный с ежедневными событиями исключение.
        ///</summary>
        pjDaily = 1,
        
        /// <summary>
        ///День месяца, связанный с ежегодными событиями исключение.
        ///</summary>
        pjYearlyMonthDay = 2,
        
        /// <summary>
        ///День месяца, связанный с ежегодными итогами исключение.
        ///</summary>
        pjYearlyPositional = 3,
        
        /// <summary>
        ///День месяца, связанный с ежемесячными событиями исключение.
        ///</summary>
        pjMonthlyMonthDay = 4,
        
        /// <summary>
        ///День месяца, связанный с ежемесячными событиями исключение.
        ///</summary>
        pjMonthlyPositional = 5,
        
        /// <summary>
        ///День недели, связанный с еженедельными событиями исключения.
        ///</summary>
        pjWeekly = 6,
        
        /// <summary>
        ///Количество дней включены в исключение.
        ///</summary>
        pjDayCount = 7,
    }
}
