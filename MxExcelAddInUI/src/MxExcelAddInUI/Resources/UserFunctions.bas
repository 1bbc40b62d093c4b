Attribute VB_Name = "UserFunctions"
Public Function Clamp(ByVal x As Double, ByVal low As Double, ByVal high As Double) As Double
    If x < low Then
        Clamp = low
    ElseIf x > high Then
        Clamp = high
    Else
        Clamp = x
    End If
End Function
