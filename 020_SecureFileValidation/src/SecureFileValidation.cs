namespace SecureFileValidation
{
}
