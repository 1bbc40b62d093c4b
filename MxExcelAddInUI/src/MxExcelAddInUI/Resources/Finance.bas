Attribute VB_Name = "Finance"
Public Function CompoundValue(ByVal principal As Double, ByVal rate As Double, ByVal periods As Long) As Double
    CompoundValue = principal * (1 + rate) ^ periods
End Function
